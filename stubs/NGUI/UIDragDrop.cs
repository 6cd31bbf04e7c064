// Stand-in for NGUI: UIDragDropItem (an object the touch drags and drops) and UIDragDropContainer (where it may land).
using System;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	// Horizontal or Vertical: only a drag mostly along that axis moves the item.
	public Restriction restriction = Restriction.None;
	public bool interactable = true;

	Transform mParent;
	bool mDragging;

	void OnDragStart()
	{
		if (!enabled || !interactable) return;
		Vector2 d = UICamera.dragDelta;
		if (restriction == Restriction.Horizontal && Math.Abs(d.x) < Math.Abs(d.y)) return;
		if (restriction == Restriction.Vertical && Math.Abs(d.y) < Math.Abs(d.x)) return;
		mDragging = true;
		OnDragDropStart();
	}

	void OnDrag(Vector2 delta) { if (mDragging) OnDragDropMove(delta); }

	void OnDragEnd()
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart() { mParent = transform.parent; }

	protected virtual void OnDragDropMove(Vector2 delta) { transform.localPosition += new Vector3(delta.x, delta.y, 0f); }

	// Dropped on (a child of) a container: the item moves under it, keeping its place on screen; else it goes back under its old parent.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		UIDragDropContainer c = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface.transform) : null;
		transform.SetParent(c != null ? c.transform : mParent, true);
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}

public class UIDragDropContainer : MonoBehaviour { }
