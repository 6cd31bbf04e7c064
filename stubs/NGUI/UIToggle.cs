// Stand-in for NGUI: UIToggle, a checkbox or (with a group) a radio button.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static readonly List<UIToggle> all = new List<UIToggle>();

	// The toggle whose onChange is running.
	public static UIToggle current;

	// Toggles sharing a non-zero group are exclusive.
	public int group;
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;

	// In a group the checked toggle can't be unchecked directly, only by checking another one.
	public bool value
	{
		get { return mIsActive; }
		set { if (value || group == 0) Set(value, true); }
	}

	// Sets the state, unchecks the rest of the group and shows or hides activeSprite; onChange runs only when no other toggle's is running.
	public void Set(bool state, bool notify = true)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		if (state && group != 0)
			foreach (UIToggle t in all.ToArray())
				if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (!notify || current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	void OnEnable() { all.Add(this); }
	void OnDisable() { all.Remove(this); }
	void Start() { if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f; }
	void OnClick() { if (enabled) value = !value; }
}
