/*
 * Builds the host's examples scene fresh for each test in the constructor, with its own temporary
 * data folder, and drives its example scripts through Commands, both by method calls and by text
 * commands such as type, click and drag. xUnit makes a new instance per test and calls Dispose
 * after it, which resets the static EngineLoop and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Issue 18: the example and debug scripts of src/, in the host's second scene, driven as a user would.</summary>
public class ExampleTests : IDisposable
{
	/// <summary>
	/// A new Guid per instance gives each test's scene its own folder.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "game-examples-" + Guid.NewGuid().ToString("N"));
	readonly Scene scene;
	readonly Commands c;

	public ExampleTests()
	{
		EngineLoop.Reset();
		Settings settings = new Settings();
		settings.SceneName = "examples";
		settings.DataFolder = data;
		scene = Scene.Build(settings);
		c = new Commands(scene);
		// A short run of frames lets the scene start before a test acts on it.
		c.Wait(0.2f);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.Delete(data, true);
	}

	[Fact]
	public void ItemsAreEquippedAtStartAndAtRandomOnClickAndTheSlotsShowThem()
	{
		Assert.Contains("Examples/SlotWeapon/Label  \"Sword\"", c.Show());
		Assert.Contains("Examples/SlotHead/Label  \"Helmet\"", c.Show());
		// Random equipping may change another slot or give the same item, so the button is clicked
		// up to 40 times until this slot's item object changes.
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Body })
		{
			InvGameItem before = scene.Equipment.GetItem(slot);
			for (int i = 0; i < 40 && scene.Equipment.GetItem(slot) == before; i++)
			{
				c.Click("Examples/ButtonEquipRandom");
			}
			Assert.NotSame(before, scene.Equipment.GetItem(slot));
			// One frame lets the slot label catch up with the new item.
			c.Step();
			Assert.Contains("Examples/Slot" + slot + "/Label  \"" + scene.Equipment.GetItem(slot).baseItem.name + "\"", c.Show());
		}
	}

	[Fact]
	public void ThePayMenuCallsCanvasPayAndIsAnsweredUnpaid()
	{
		// type fills the menu's Product field and click presses its Call Pay entry.
		c.Run("type Examples/Pay/Product: sword");
		c.Run("click Examples/Pay/Call Pay");
		Assert.Contains("Examples/Pay  menu \"Error Response: unpaid\"", c.Show());
	}

	[Fact]
	public void AFingerDragMovesBothCameras()
	{
		// drag x y dx dy: a finger from (500, 900) moved by (120, -40) moves the plain camera at
		// once by the opposite, (-120, 40, 0), while the smooth camera lags and gets within 0.5 of
		// it over two seconds.
		c.Run("drag 500 900 120 -40");
		Assert.Equal(new Vector3(-120, 40, 0), scene.CameraMove.transform.position);
		Assert.NotEqual(scene.CameraMove.transform.position, scene.CameraMoveSmooth.transform.position);
		c.Wait(2f);
		Assert.True(Vector3.Distance(new Vector3(-120, 40, 0), scene.CameraMoveSmooth.transform.position) < 0.5f);
	}

	[Fact]
	public void ASwipeIsReportedWithItsDirectionAndTarget()
	{
		Vector3 a = scene.TileA.transform.position, b = scene.TileB.transform.position;
		// A mostly rightward drag on TileA swaps it with TileB, each ending within 1 of the
		// other's old place.
		c.Run("drag Examples/SwipeWithTarget/TileA 100 5");
		c.Wait(2f);
		Assert.Contains("Examples/Swipe  at (2, 0)", c.Show());
		Assert.Contains("Examples/SwipeOneTarget  at (2, 0)", c.Show());
		Assert.True(Vector3.Distance(b, scene.TileA.transform.position) < 1f);
		Assert.True(Vector3.Distance(a, scene.TileB.transform.position) < 1f);

		c.Run("drag Examples/SwipeWithTarget/TileA 5 -100");
		c.Wait(2f);
		Assert.Contains("Examples/Swipe  at (2, -2)", c.Show());
	}

	[Fact]
	public void AnExactlyHorizontalSwipeGoesRightOrLeft()
	{
		// A drag with no vertical part, right and then left, must still count as a swipe each way.
		c.Run("drag 500 900 100 0");
		c.Wait(2f);
		Assert.Contains("Examples/Swipe  at (2, 0)", c.Show());
		c.Run("drag 500 900 -100 0");
		c.Wait(2f);
		Assert.Contains("Examples/Swipe  at (0, 0)", c.Show());
	}

	[Fact]
	public void InTimeModeATapAfterASwipeIsNoSwipe()
	{
		// In time mode the click on TileB straight after the swipe must not swap the tiles back,
		// so TileA stays where TileB was.
		scene.UIRoot.transform.Find("SwipeWithTarget").GetComponent<SwipeWithTarget>().swipeMode = Swipe.SwipeMode.SwipeTime;
		Vector3 b = scene.TileB.transform.position;
		c.Run("drag Examples/SwipeWithTarget/TileA 100 5");
		c.Run("click Examples/SwipeWithTarget/TileB");
		c.Wait(2f);
		Assert.True(Vector3.Distance(b, scene.TileA.transform.position) < 1f);
	}
}
