// Stand-in for NGUI: UIWidgetContainer, UIButtonColor and UIButton (states, state sprites, onClick list).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	// The object whose widget shows the button (this one when unset).
	public GameObject tweenTarget;

	internal State mState = State.Normal;
	Color mDefaultColor = Color.white;
	bool mColorRead;

	public State state { get { return mState; } }

	// The widget's colour in the normal state; read from the widget until set.
	public Color defaultColor
	{
		get { ReadColor(); return mDefaultColor; }
		set { mColorRead = true; mDefaultColor = value; SetState(mState, true); }
	}

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	internal GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

	void ReadColor()
	{
		if (mColorRead) return;
		mColorRead = true;
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null) mDefaultColor = w.color;
	}

	public virtual void SetState(State state, bool immediate)
	{
		ReadColor();
		mState = state;
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null) w.color = mDefaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";

	string mNormalSprite;

	// The sprite shown in the normal state; read from the sprite until set.
	public string normalSprite
	{
		get { ReadSprite(); return mNormalSprite; }
		set { mNormalSprite = value ?? ""; if (mState == State.Normal) ShowSprite(mNormalSprite); }
	}

	// A button is enabled when the component and its collider are; disabling turns off the collider (or the component).
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider2D c2 = GetComponent<Collider2D>();
			if (c2 != null) return c2.enabled;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider2D c2 = GetComponent<Collider2D>();
			Collider c = GetComponent<Collider>();
			if (c2 != null) c2.enabled = value;
			else if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public override void SetState(State state, bool immediate)
	{
		ReadSprite();
		base.SetState(state, immediate);
		string s = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
		ShowSprite(string.IsNullOrEmpty(s) ? mNormalSprite : s);
	}

	void ReadSprite()
	{
		if (mNormalSprite != null) return;
		UISprite s = target.GetComponent<UISprite>();
		mNormalSprite = s != null ? s.spriteName : "";
	}

	void ShowSprite(string name)
	{
		UISprite s = target.GetComponent<UISprite>();
		if (s != null && !string.IsNullOrEmpty(name)) s.spriteName = name;
	}

	// Runs the onClick list with current set to this button, unless another button's click is running or the button is disabled.
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
