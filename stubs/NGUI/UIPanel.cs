// Stand-in for NGUI: UIPanel (alpha, depth, the screen-sized area it draws in).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : UIRect
{
	static readonly List<UIPanel> all = new List<UIPanel>();

	float mAlpha = 1f;
	int mDepth;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Panels are not clipped here, so a panel spans the screen.
	public float width { get { return Screen.width; } }
	public float height { get { return Screen.height; } }

	// Moves the target inside the panel's area; true when it had to move.
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		float x0, y0, x1, y1;
		WorldRect(transform, out x0, out y0, out x1, out y1);
		Vector3 p = target.position;
		Vector3 c = new Vector3(Mathf.Clamp(p.x, x0, x1), Mathf.Clamp(p.y, y0, y1), p.z);
		if (c == p) return false;
		target.position = c;
		return true;
	}

	protected override void OnEnable() { all.Add(this); base.OnEnable(); }
	void OnDisable() { all.Remove(this); }

	// Renumbers the enabled panels' depths 0, 1, 2... keeping their order (equal depths stay equal); returns how many values are used.
	internal static int NormalizeDepths()
	{
		int next = -1, last = 0;
		foreach (UIPanel p in all.OrderBy(x => x.mDepth).ToList())
		{
			if (next < 0 || p.mDepth != last) { last = p.mDepth; next++; }
			p.mDepth = next;
		}
		return next + 1;
	}
}
