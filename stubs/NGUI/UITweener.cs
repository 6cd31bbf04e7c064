// Stand-in for NGUI: UITweener and TweenAlpha (fade a widget or panel over the frame loop).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	int mDirection = 1;

	// Plays towards the end (forward) or the start (reverse) from where it is; an enabled tween plays each frame.
	public void PlayForward() { mDirection = 1; enabled = true; }
	public void PlayReverse() { mDirection = -1; enabled = true; }

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + mDirection * dt / duration) : (mDirection > 0 ? 1f : 0f);
		OnUpdate(mFactor);
		if (mDirection > 0 ? mFactor < 1f : mFactor > 0f) return;
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// Sets the alpha of the widget or panel on this object.
	protected override void OnUpdate(float factor)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = from + (to - from) * factor;
	}
}
