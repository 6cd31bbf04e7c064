using System.Collections.Generic;
using Lean.Touch;
using UnityEngine;

/// <summary>
/// The second scene (--scene examples): the example and debug scripts of src/ that no game panel uses, each on an
/// object as its example set would put it: the NGUI inventory (EquipItems, EquipRandomItem, UIEquipmentSlot), the
/// Facebook Pay menu, Lean Touch's camera moves, and the swipe test scripts.
/// </summary>
public partial class Scene
{
	public InvEquipment Equipment;
	public Camera CameraMove, CameraMoveSmooth;
	public SwipeTest SwipeMover;
	public GameObject TileA, TileB;

	static Scene BuildExamples(Settings settings)
	{
		Scene s = new Scene();
		s.Settings = settings;
		Application.SetDataFolder(settings.DataFolder);
		Facebook.Unity.FB.Account = settings.FbAccount;
		s.UIRoot = new GameObject("Examples");
		s.UIRoot.SetActive(false);
		s.Camera = Child<Camera>(s.UIRoot, "Main Camera");
		s.Camera.gameObject.tag = "MainCamera";
		Child<LeanTouch>(s.UIRoot, "LeanTouch");

		// NGUI inventory: a database, a character equipped at start, a button that equips a random item, and its slots.
		InvDatabase database = Child<InvDatabase>(s.UIRoot, "ItemDatabase");
		database.items = new List<InvBaseItem>
		{
			new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon },
			new InvBaseItem { id16 = 2, name = "Shield", slot = InvBaseItem.Slot.Shield },
			new InvBaseItem { id16 = 3, name = "Helmet", slot = InvBaseItem.Slot.Head },
			new InvBaseItem { id16 = 4, name = "Armor", slot = InvBaseItem.Slot.Body },
		};
		GameObject character = Go(s.UIRoot, "Character");
		s.Equipment = Add<InvEquipment>(character);
		Add<EquipItems>(character).itemIDs = new[] { 1, 3 };
		GameObject random = Go(s.UIRoot, "ButtonEquipRandom");
		Add<BoxCollider2D>(random);
		Add<EquipRandomItem>(random).equipment = s.Equipment;
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Body })
		{
			UIEquipmentSlot ui = Child<UIEquipmentSlot>(s.UIRoot, "Slot" + slot);
			ui.equipment = s.Equipment;
			ui.slot = slot;
			ui.label = Label(ui.gameObject, "Label");
		}

		// The Facebook Pay menu (an IMGUI example): `type Pay/Product: <name>`, then `click Pay/Call Pay`.
		Go(s.UIRoot, "Pay").AddComponent(System.Type.GetType("Facebook.Unity.Example.Pay, Game"));

		// Lean Touch: two cameras that a finger drag moves, one at once and one smoothly.
		s.CameraMove = Child<Camera>(s.UIRoot, "CameraMove");
		Add<LeanCameraMove>(s.CameraMove.gameObject).Camera = s.CameraMove;
		s.CameraMoveSmooth = Child<Camera>(s.UIRoot, "CameraMoveSmooth");
		Add<LeanCameraMoveSmooth>(s.CameraMoveSmooth.gameObject).Camera = s.CameraMoveSmooth;

		// Swipes: Swipe moves SwipeTest's object; SwipeWithTarget swaps the swiped tile with its neighbour
		// (SwipeWithTargetTest); SwipeOneTarget reports to a second SwipeTest.
		GameObject swiper = Go(s.UIRoot, "Swipe");
		Swipe swipe = Add<Swipe>(swiper);
		s.SwipeMover = Add<SwipeTest>(swiper);
		Listen(swipe.swipeEvent, s.SwipeMover, "Movimento");
		GameObject one = Go(s.UIRoot, "SwipeOneTarget");
		Listen(Add<SwipeOneTarget>(one).swipeEvent, Add<SwipeTest>(one), "Movimento");
		GameObject board = Go(s.UIRoot, "SwipeWithTarget");
		SwipeWithTarget withTarget = Add<SwipeWithTarget>(board);
		SwipeWithTargetTest swap = Add<SwipeWithTargetTest>(board);
		withTarget.swipeTag = swap.swipeTag = "Tile";
		withTarget.layerMask = swap.layerMask = -1;
		Listen(withTarget.swipeEvent, swap, "Movimento");
		s.TileA = s.Tile(board, "TileA", new Vector3(-300, -600, 0));
		s.TileB = s.Tile(board, "TileB", new Vector3(-200, -600, 0));

		s.UIRoot.SetActive(true);
		return s;
	}

	GameObject Tile(GameObject parent, string name, Vector3 position)
	{
		GameObject tile = Go(parent, name);
		tile.tag = "Tile";
		tile.transform.position = position;
		Add<BoxCollider2D>(tile).size = new Vector2(80, 80);
		Add<Collider>(tile).size = new Vector3(80, 80, 1);
		return tile;
	}
}
