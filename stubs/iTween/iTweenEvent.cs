// Stand-in for the iTween visual editor's iTweenEvent: a named tween set up on a GameObject, played on demand or when enabled.
using System;
using System.Collections;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { MoveTo, RotateTo, ScaleTo, PunchScale, ShakeScale, ValueTo }

	public string tweenName = "";
	public TweenType type;
	public bool playAutomatically;
	/// <summary>The iTween arguments, e.g. "position", "time", "oncomplete", as iTween.Hash would hold them.</summary>
	public Hashtable values = new Hashtable();

	iTween running;

	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if (e.tweenName == name)
				return e;
		throw new ArgumentException("No iTweenEvent named '" + name + "' on " + obj.name);
	}

	void OnEnable()
	{
		if (playAutomatically)
			Play();
	}

	public void Play()
	{
		string kind = type == TweenType.MoveTo ? "move" : type == TweenType.RotateTo ? "rotate" : type == TweenType.ScaleTo ? "scale"
			: type == TweenType.PunchScale ? "punchscale" : type == TweenType.ShakeScale ? "shakescale" : "value";
		running = iTween.Launch(gameObject, values, kind);
	}

	public void Stop()
	{
		if (running != null)
			running.Halt();
		running = null;
	}
}
