// Stand-in for NGUI: UIScrollView, UIDragScrollView, UICenterOnChild and SpringPanel's finish delegate.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	Vector3 mOrigin;
	bool mHasOrigin;

	// Where the content rests: the local position the view had when first scrolled; its centre is the view's centre.
	internal Vector3 Origin()
	{
		if (!mHasOrigin) { mOrigin = transform.localPosition; mHasOrigin = true; }
		return mOrigin;
	}

	public void ResetPosition() { transform.localPosition = Origin(); }

	public void MoveRelative(Vector3 relative)
	{
		Origin();
		transform.localPosition += relative;
	}

	// Keeps only the axes the view scrolls along.
	internal Vector3 Restrict(Vector3 d)
	{
		if (movement == Movement.Horizontal) d.y = 0f;
		else if (movement == Movement.Vertical) d.x = 0f;
		d.z = 0f;
		return d;
	}

	internal void Drag(Vector2 delta) { MoveRelative(Restrict(new Vector3(delta.x, delta.y, 0f))); }

	// On release the content's UICenterOnChild, if enabled, centres the nearest child.
	internal void Press(bool pressed)
	{
		if (pressed) return;
		UICenterOnChild c = GetComponentInChildren<UICenterOnChild>();
		if (c != null && c.enabled) c.Recenter();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	void OnPress(bool pressed)
	{
		UIScrollView v = NGUITools.FindInParents<UIScrollView>(transform);
		if (v != null && enabled) v.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		UIScrollView v = NGUITools.FindInParents<UIScrollView>(transform);
		if (v != null && enabled) v.Drag(delta);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
}

// Sits on the scroll view's content: springs the view until a child is at the view's centre, then calls onFinished.
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCentered;
	UIScrollView mView;
	Vector3 mTo;
	bool mMoving;

	public GameObject centeredObject { get { return mCentered; } }

	void OnEnable() { Recenter(); }

	// Centres the active child nearest to the view's centre.
	public void Recenter()
	{
		UIScrollView v = NGUITools.FindInParents<UIScrollView>(transform);
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = v == null ? i : Shift(v, t).magnitude;
			if (d < bestDist) { bestDist = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		mCentered = target.gameObject;
		mView = NGUITools.FindInParents<UIScrollView>(transform);
		if (mView != null) mTo = mView.transform.localPosition + Shift(mView, target);
		mMoving = true;
	}

	// How far the view must move to bring the target to its centre.
	static Vector3 Shift(UIScrollView v, Transform target)
	{
		Transform p = v.transform.parent;
		Vector3 at = p == null ? target.position : p.InverseTransformPoint(target.position);
		return v.Restrict(v.Origin() - at);
	}

	void Update()
	{
		if (!mMoving) return;
		if (mView != null)
		{
			Vector3 p = mView.transform.localPosition;
			p = mTo + (p - mTo) * (float)Math.Exp(-springStrength * Time.unscaledDeltaTime);
			if ((p - mTo).magnitude > 0.5f) { mView.transform.localPosition = p; return; }
			mView.transform.localPosition = mTo;
		}
		mMoving = false;
		if (onFinished != null) onFinished();
	}
}
