// Stand-in for NGUI: UIWidget and the drawn widgets UILabel, UIBasicSprite, UISprite and UITexture (what the game sets and reads).
using System;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	Color mColor = Color.white;
	int mWidth = 100, mHeight = 100, mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// With a kept aspect ratio, setting the leading side resizes the other one.
	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value * (float)mHeight / mWidth) : mHeight); }
	}
	public int height
	{
		get { return mHeight; }
		set { SetDimensions(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * (float)mWidth / mHeight) : mWidth, value); }
	}
	// A box collider on the widget takes the widget's size.
	public bool autoResizeBoxCollider;

	public void SetDimensions(int w, int h)
	{
		mWidth = Math.Max(2, w); mHeight = Math.Max(2, h);
		BoxCollider2D box = autoResizeBoxCollider ? GetComponent<BoxCollider2D>() : null;
		if (box != null) box.size = new Vector2(mWidth, mHeight);
	}
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	// Shown: active, enabled, not faded out and its centre inside its panel.
	public bool isVisible
	{
		get
		{
			if (!isActiveAndEnabled || finalAlpha <= 0.001f) return false;
			UIPanel p = NGUITools.FindInParents<UIPanel>(transform);
			if (p == null) return true;
			float x0, y0, x1, y1;
			WorldRect(p.transform, out x0, out y0, out x1, out y1);
			Vector3 c = transform.position;
			return c.x >= x0 && c.x <= x1 && c.y >= y0 && c.y <= y1;
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	// Places and sizes the widget between its anchored edges; an edge without a target keeps the current size.
	protected override void OnAnchor()
	{
		Vector3 pos = transform.position, s = transform.lossyScale;
		float w = mWidth * s.x, h = mHeight * s.y;
		float l = pos.x - w / 2f, r = pos.x + w / 2f, b = pos.y - h / 2f, t = pos.y + h / 2f;
		if (leftAnchor.target != null) { l = leftAnchor.Edge(true); if (rightAnchor.target == null) r = l + w; }
		if (rightAnchor.target != null) { r = rightAnchor.Edge(true); if (leftAnchor.target == null) l = r - w; }
		if (bottomAnchor.target != null) { b = bottomAnchor.Edge(false); if (topAnchor.target == null) t = b + h; }
		if (topAnchor.target != null) { t = topAnchor.Edge(false); if (bottomAnchor.target == null) b = t - h; }
		transform.position = new Vector3((l + r) / 2f, (b + t) / 2f, pos.z);
		if (s.x != 0f && s.y != 0f) SetDimensions(Mathf.RoundToInt((r - l) / s.x), Mathf.RoundToInt((t - b) / s.y));
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int fontSize { get; set; } = 16;
}

public abstract class UIBasicSprite : UIWidget
{
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	float mFillAmount = 1f;

	public FillDirection fillDirection { get; set; } = FillDirection.Radial360;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public bool invert { get; set; }
	public Flip flip { get; set; }
}

public class UISprite : UIBasicSprite
{
	string mSpriteName = "";

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }

	// Takes the texture's own size.
	public override void MakePixelPerfect()
	{
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
		base.MakePixelPerfect();
	}
}
