// Stand-in for NGUI: UIRect, the base of widgets and panels (alpha, parent rect, anchors).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		// The anchored edge in world space: relative 0..1 across the target's rectangle, plus the offset in pixels.
		internal float Edge(bool horizontal)
		{
			float x0, y0, x1, y1;
			WorldRect(target, out x0, out y0, out x1, out y1);
			Vector3 s = target.lossyScale;
			return horizontal ? x0 + (x1 - x0) * relative + absolute * s.x : y0 + (y1 - y0) * relative + absolute * s.y;
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	// The nearest rect above this one in the hierarchy.
	public UIRect parent { get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent); } }

	internal float finalAlpha { get { UIRect p = parent; return alpha * (p != null ? p.finalAlpha : 1f); } }

	bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

	// Anchor targets are looked up on every update, so there is nothing cached to reset.
	public void ResetAnchors() { }
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }

	protected virtual void OnAnchor() { }

	protected virtual void OnEnable() { if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors(); }
	protected virtual void Start() { UpdateAnchors(); }
	protected virtual void Update() { if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors(); }

	// World-space rectangle of a widget (its size around its position), a panel (the screen) or a bare transform (a point).
	internal static void WorldRect(Transform t, out float x0, out float y0, out float x1, out float y1)
	{
		Vector3 p = t.position, s = t.lossyScale;
		float w = 0f, h = 0f;
		UIWidget widget = t.GetComponent<UIWidget>();
		UIPanel panel = t.GetComponent<UIPanel>();
		if (widget != null) { w = widget.width; h = widget.height; }
		else if (panel != null) { w = panel.width; h = panel.height; }
		x0 = p.x - w * s.x / 2f; x1 = p.x + w * s.x / 2f;
		y0 = p.y - h * s.y / 2f; y1 = p.y + h * s.y / 2f;
	}
}
