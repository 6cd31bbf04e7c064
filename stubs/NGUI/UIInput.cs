// Stand-in for NGUI: UIInput, a text field shown through its label (value, or the default text in the default colour).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, NumberPad }

	public UILabel label;
	public Color activeTextColor = Color.white;
	public int characterLimit;
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";
	Color mDefaultColor = Color.white;
	bool mInit, mShowingValue;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (label != null) { mDefaultText = label.text; mDefaultColor = label.color; }
	}

	// The label's colour while it shows the default text.
	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; if (!mShowingValue && label != null) label.color = value; }
	}

	public string value { get { return mValue; } set { Set(value, true); } }

	public void Set(string value, bool notify)
	{
		Init();
		value = value ?? "";
		if (mValue == value) return;
		mValue = value;
		UpdateLabel();
		if (notify) EventDelegate.Execute(onChange);
	}

	// Shows the value, or the default text when empty; text put on the label while it showed the default becomes the default.
	public void UpdateLabel()
	{
		Init();
		if (label == null) return;
		if (!mShowingValue) mDefaultText = label.text;
		mShowingValue = mValue.Length > 0;
		label.text = mShowingValue ? mValue : mDefaultText;
		label.color = mShowingValue ? activeTextColor : mDefaultColor;
	}

	void Start() { UpdateLabel(); }
}
