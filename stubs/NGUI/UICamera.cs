// Stand-in for NGUI: UICamera, which delivers touches to objects as messages; Click, Drag and Type are the host's and tests' way in.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public static BetterList<UICamera> list = new BetterList<UICamera>();
	// Called for every click, after the clicked object's own OnClick.
	public static VoidDelegate onClick;
	// The object under the touch (during a drag's end: the object it is dropped on).
	public static GameObject hoveredObject;

	// The whole movement of the drag in progress.
	internal static Vector2 dragDelta;

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	// A touch reaches an object that is active and whose collider, if it has one, is enabled.
	static bool Touchable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider2D c2 = go.GetComponent<Collider2D>();
		if (c2 != null && !c2.enabled) return false;
		Collider c = go.GetComponent<Collider>();
		return c == null || c.enabled;
	}

	static void Send(GameObject go, string message, object value = null)
	{
		go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	// A tap: OnPress(true), OnPress(false), OnClick, then the onClick delegate. False when the object can't be touched.
	public static bool Click(GameObject go)
	{
		if (!Touchable(go)) return false;
		hoveredObject = go;
		Send(go, "OnPress", true);
		Send(go, "OnPress", false);
		Send(go, "OnClick");
		if (onClick != null) onClick(go);
		return true;
	}

	// A drag by delta, delivered in steps of at most 10 pixels, dropped on dropTarget (may be null).
	public static bool Drag(GameObject go, Vector2 delta, GameObject dropTarget)
	{
		if (!Touchable(go)) return false;
		hoveredObject = go;
		dragDelta = delta;
		Send(go, "OnPress", true);
		Send(go, "OnDragStart");
		int steps = Math.Max(1, (int)Math.Ceiling(delta.magnitude / 10f));
		for (int i = 0; i < steps; i++) Send(go, "OnDrag", delta / steps);
		hoveredObject = dropTarget;
		Send(go, "OnDragEnd");
		Send(go, "OnPress", false);
		dragDelta = Vector2.zero;
		return true;
	}

	// Typing into a UIInput: replaces its value (cut to characterLimit), which runs its onChange list.
	public static bool Type(GameObject go, string text)
	{
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null || !input.enabled || !Touchable(go)) return false;
		text = text ?? "";
		if (input.characterLimit > 0 && text.Length > input.characterLimit) text = text.Substring(0, input.characterLimit);
		input.value = text;
		return true;
	}
}
