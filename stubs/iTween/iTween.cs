// Stand-in for iTween: a component that moves, rotates, scales or tweens a value on its GameObject over time, then calls back by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// The ease type is never read: every tween here moves linearly, whereas iTween shapes the
	/// motion by its ease type.
	/// </summary>
	public enum EaseType { linear, spring, easeOutBack, easeOutCirc }
	public enum LoopType { loop, pingPong }

	internal string kind;
	Hashtable args;
	bool begun, stopped, backwards;
	float time, delay, elapsed;
	Vector3 from, to;
	Transform tr;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punchscale"); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shakescale"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	/// <summary>Stops every tween running on target where it stands; no callback is called.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Halt();
	}

	/// <summary>Starts a tween of the given kind; a running tween of the same kind on target is replaced.</summary>
	internal static iTween Launch(GameObject target, Hashtable args, string kind)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind)
				old.Halt();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args)
			t.args[e.Key.ToString()] = e.Value;
		t.delay = t.Float("delay", 0f);
		return t;
	}

	internal void Halt()
	{
		if (stopped)
			return;
		stopped = true;
		Destroy(this);
	}

	float Float(string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	bool IsLocal { get { return args.Contains("islocal") && (bool)args["islocal"]; } }

	Vector3 Current()
	{
		switch (kind)
		{
			case "move": return IsLocal ? tr.localPosition : tr.position;
			case "rotate": return IsLocal ? tr.localEulerAngles : tr.eulerAngles;
			// ValueTo tweens only one float from the from and to arguments, where iTween also
			// tweens vectors, colours and rects.
			case "value": return new Vector3(Float("from", 0f), 0f, 0f);
			default: return tr.localScale;
		}
	}

	void Set(Vector3 v)
	{
		switch (kind)
		{
			case "move": if (IsLocal) tr.localPosition = v; else tr.position = v; break;
			case "rotate": if (IsLocal) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
			case "value": break;
			default: tr.localScale = v; break;
		}
	}

	/// <summary>Reads the start where the object stands once the delay is over, and the end from the arguments.</summary>
	void Begin()
	{
		begun = true;
		tr = transform;
		from = Current();
		to = kind == "punchscale" || kind == "shakescale" ? Vector3.zero : from;
		string main = kind == "move" ? "position" : kind == "rotate" ? "rotation" : kind == "scale" ? "scale" : "amount";
		object goal = args[main];
		if (goal is Transform)
		{
			Transform g = (Transform)goal;
			to = kind == "move" ? g.position : kind == "rotate" ? g.eulerAngles : g.localScale;
		}
		else if (goal is Vector3)
			to = (Vector3)goal;
		to = new Vector3(Float("x", to.x), Float("y", to.y), Float("z", to.z));
		if (kind == "value")
			to = new Vector3(Float("to", 0f), 0f, 0f);
		if (kind == "rotate")
			to = from + new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
		time = Float("time", 1f);
		if (!args.Contains("time") && args.Contains("speed"))
		{
			float speed = Float("speed", 0f);
			float distance = kind == "punchscale" || kind == "shakescale" ? Vector3.Distance(Vector3.zero, to) : Vector3.Distance(from, to);
			time = speed > 0f ? distance / speed : 0f;
		}
	}

	static float Turn(float a, float b)
	{
		float d = (b - a) % 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	void Apply(float p)
	{
		if (kind == "punchscale")
			Set(from + to * ((float)Math.Sin(p * Math.PI * 4) * (1f - p)));
		else if (kind == "shakescale")
			Set(p >= 1f ? from : from + new Vector3(Shake(to.x), Shake(to.y), Shake(to.z)) * (1f - p));
		else
			Set(from + (to - from) * p);
		if (args["onupdate"] is string)
			Call("onupdate", kind == "value" ? (object)(from.x + (to.x - from.x) * p) : args["onupdateparams"]);
	}

	static float Shake(float amount)
	{
		return UnityEngine.Random.Range(-amount, amount);
	}

	void Call(string name, object value)
	{
		GameObject target = args[name + "target"] as GameObject;
		if (target == null)
			target = gameObject;
		target.SendMessage((string)args[name], value, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (stopped)
			return;
		float dt = Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
				return;
			dt = -delay;
		}
		if (!begun)
			Begin();
		elapsed += dt;
		float p = time > 0f ? Mathf.Clamp(elapsed / time, 0f, 1f) : 1f;
		Apply(backwards ? 1f - p : p);
		if (p < 1f)
			return;
		elapsed = 0f;
		if (!args.Contains("looptype"))
		{
			Halt();
			if (args["oncomplete"] is string)
				Call("oncomplete", args["oncompleteparams"]);
		}
		else if (args["looptype"].ToString() == "pingPong")
			backwards = !backwards;
		else
			delay = Float("delay", 0f);
	}
}
