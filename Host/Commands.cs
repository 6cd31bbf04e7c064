using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// What a user does and sees, for the host's typed commands and for tests: click, type, key, drag,
/// wait and show. Objects are named by their path from a scene root, e.g.
/// "UI Root/PanelStack/PanelLogin/ButtonLogin"; a segment also matches a name it starts (objects
/// the game renames, e.g. "TourItem(Clone) - My tour"), and "Name[2]" picks the third match.
/// </summary>
public class Commands
{
	public const float Frame = 1f / 30f;

	/// <summary>Real time slept after each frame that tests step, so HTTP answers can arrive meanwhile.</summary>
	public static int SleepMs = 2;

	public readonly Scene Scene;

	public Commands(Scene scene)
	{
		Scene = scene;
	}

	/// <summary>Runs one typed command and returns what it prints ("" for none).</summary>
	public string Run(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return "";
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "click": Click(rest); return "";
				case "type":
					// An IMGUI menu's text field is named by the menu's path and the field's label, e.g. "Pay/Product:".
					int slash = words[1].LastIndexOf('/');
					GameObject owner = slash > 0 ? TryFind(words[1].Substring(0, slash)) : null;
					if (owner != null && owner.GetComponent<Facebook.Unity.Example.MenuBase>() != null)
					{
						Facebook.Unity.Example.MenuBase.Type(words[1].Substring(slash + 1), rest.Substring(words[1].Length).Trim());
						return "";
					}
					// The longest leading part of the line that names an input is the path; the rest is the text.
					for (int k = words.Length - 1; k >= 1; k--)
					{
						string path = string.Join(" ", words, 1, k);
						GameObject input = TryFind(path);
						if (input != null && input.GetComponent<UIInput>() != null)
						{
							Type(path, rest.Substring(path.Length).Trim());
							return "";
						}
					}
					throw new ArgumentException("no input at " + rest);
				case "key": Key(rest); return "";
				case "drag":
					int to = rest.IndexOf(" to ");
					if (to > 0)
					{
						Vector3 d = ScreenPoint(Find(rest.Substring(to + 4))) - ScreenPoint(Find(rest.Substring(0, to)));
						Drag(rest.Substring(0, to), d.x, d.y);
						return "";
					}
					if (words.Length < 4)
					{
						throw new ArgumentException("drag <path|x y> <dx> <dy>, or drag <path> to <path>");
					}
					float dx = Number(words[words.Length - 2]), dy = Number(words[words.Length - 1]);
					string target = string.Join(" ", words, 1, words.Length - 3);
					float x, y;
					if (words.Length == 5 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					{
						Drag(new Vector2(x, y), dx, dy);
					}
					else
					{
						Drag(target, dx, dy);
					}
					return "";
				case "wait": Wait(Number(rest)); return "";
				case "show": return Show();
				case "push": Push(rest); return "";
				default: return "unknown command: " + words[0] + " (click, type, key, drag, wait, push, show, quit)";
			}
		}
		catch (ArgumentException e)
		{
			return "error: " + e.Message;
		}
	}

	static float Number(string s)
	{
		float f;
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
		{
			throw new ArgumentException("not a number: " + s);
		}
		return f;
	}

	// ---------------------------------------------------------------- time

	/// <summary>One frame of the game.</summary>
	public void Step()
	{
		EngineLoop.Step(Frame);
		if (SleepMs > 0)
		{
			Thread.Sleep(SleepMs);
		}
		// Tests step faster than real time: the answers of requests in flight arrive before the next frame (2 s at most).
		for (int i = 0; EngineLoop.PendingRequests > 0 && i < 2000; i++)
		{
			Thread.Sleep(1);
		}
	}

	/// <summary>Lets the game run for this much game time, frame by frame.</summary>
	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			Step();
		}
	}

	/// <summary>Runs frames until the condition holds (true) or maxSeconds of game time pass (false).</summary>
	public bool WaitUntil(Func<bool> condition, float maxSeconds)
	{
		for (float t = 0; t < maxSeconds; t += Frame)
		{
			if (condition())
			{
				return true;
			}
			Step();
		}
		return condition();
	}

	// ---------------------------------------------------------------- input

	public void Click(string path)
	{
		// An IMGUI menu's button is named by the menu's path and the button's label, e.g. "Pay/Call Pay".
		int slash = path.LastIndexOf('/');
		GameObject menu = slash > 0 ? TryFind(path.Substring(0, slash)) : null;
		if (menu != null && menu.GetComponent<Facebook.Unity.Example.MenuBase>() != null)
		{
			Facebook.Unity.Example.MenuBase.Press(path.Substring(slash + 1));
			Wait(0.1f);
			return;
		}
		GameObject go = Find(path);
		Vector3 at = ScreenPoint(go);
		bool touched = UICamera.Click(go);
		Input.FeedPointer(at, true);
		Step();
		Input.FeedPointer(at, false);
		Step();
		if (!touched)
		{
			throw new ArgumentException(path + " does not take touches now (inactive, or its collider is off)");
		}
	}

	/// <summary>A push message reaches the device (the cloud message service keeps it until the game loads it).</summary>
	public void Push(string message)
	{
		SA.Common.Pattern.Singleton<GoogleCloudMessageService>.Instance.lastMessage = message.Length > 0 ? message : "push";
	}

	public void Type(string path, string text)
	{
		if (!UICamera.Type(Find(path), text))
		{
			throw new ArgumentException(path + " does not take typing now");
		}
	}

	public void Key(string key)
	{
		KeyCode code;
		if (!Enum.TryParse(key, true, out code))
		{
			throw new ArgumentException("no KeyCode " + key);
		}
		Key(code);
	}

	public void Key(KeyCode code)
	{
		Input.FeedKey(code, true);
		Step();
		Input.FeedKey(code, false);
		Step();
	}

	/// <summary>Drags an object by (dx, dy) screen pixels: NGUI's drag (dropped on what lies under the end point) and the pointer.</summary>
	public void Drag(string path, float dx, float dy)
	{
		GameObject go = Find(path);
		Vector3 from = ScreenPoint(go);
		bool touched = UICamera.Drag(go, new Vector2(dx, dy), HitTest(from + new Vector3(dx, dy, 0), go));
		Pointer(from, dx, dy);
		if (!touched)
		{
			throw new ArgumentException(path + " does not take touches now (inactive, or its collider is off)");
		}
	}

	/// <summary>Drags the pointer from a screen point by (dx, dy), e.g. a swipe.</summary>
	public void Drag(Vector2 from, float dx, float dy)
	{
		Pointer(new Vector3(from.x, from.y, 0), dx, dy);
	}

	void Pointer(Vector3 from, float dx, float dy)
	{
		const int moves = 6;
		Input.FeedPointer(from, true);
		Step();
		for (int i = 1; i <= moves; i++)
		{
			Input.FeedPointer(from + new Vector3(dx, dy, 0) * i / moves, true);
			Step();
		}
		Input.FeedPointer(from + new Vector3(dx, dy, 0), false);
		Step();
	}

	public static Vector3 ScreenPoint(GameObject go)
	{
		Camera camera = Camera.main;
		return camera != null ? camera.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	/// <summary>The last drawn active widget with a collider whose rectangle holds the screen point.</summary>
	public GameObject HitTest(Vector3 screen, GameObject except)
	{
		GameObject hit = null;
		Camera camera = Camera.main;
		float scale = camera != null ? Screen.height / (2f * camera.orthographicSize) : 1f;
		foreach (UIWidget w in Scene.UIRoot.GetComponentsInChildren<UIWidget>())
		{
			GameObject go = w.gameObject;
			if (go == except || IsUnder(go, except) || go.GetComponent<Collider2D>() == null && go.GetComponent<Collider>() == null)
			{
				continue;
			}
			Vector3 c = ScreenPoint(go);
			if (Math.Abs(screen.x - c.x) <= w.width * scale / 2 && Math.Abs(screen.y - c.y) <= w.height * scale / 2)
			{
				hit = go;
			}
		}
		return hit;
	}

	static bool IsUnder(GameObject go, GameObject root)
	{
		return root != null && Scene.IsUnder(go, root);
	}

	// ---------------------------------------------------------------- finding objects

	public GameObject Find(string path)
	{
		GameObject go = TryFind(path);
		if (go == null)
		{
			throw new ArgumentException("no object at " + path);
		}
		return go;
	}

	public GameObject TryFind(string path)
	{
		string[] parts = path.Trim().Split('/');
		List<Transform> level = new List<Transform>();
		foreach (GameObject root in EngineLoop.RootObjects)
		{
			level.Add(root.transform);
		}
		Transform found = null;
		foreach (string part in parts)
		{
			found = Pick(level, part);
			if (found == null)
			{
				return null;
			}
			level.Clear();
			for (int i = 0; i < found.childCount; i++)
			{
				level.Add(found.GetChild(i));
			}
		}
		return found != null ? found.gameObject : null;
	}

	/// <summary>Exact names first, then names the segment starts; active objects before inactive ones.</summary>
	static Transform Pick(List<Transform> candidates, string part)
	{
		int index = 0;
		int open = part.LastIndexOf('[');
		if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
		{
			part = part.Substring(0, open);
		}
		List<Transform> matches = new List<Transform>();
		foreach (bool exact in new[] { true, false })
		{
			foreach (bool active in new[] { true, false })
			{
				foreach (Transform t in candidates)
				{
					string name = t.gameObject.name;
					if ((exact ? name == part : name.StartsWith(part) && name != part) && t.gameObject.activeInHierarchy == active)
					{
						matches.Add(t);
					}
				}
			}
		}
		return index < matches.Count ? matches[index] : null;
	}

	/// <summary>The object's path; among active siblings of the same name the second and later get "[n]".</summary>
	public static string PathOf(GameObject go)
	{
		string path = null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			string name = t.gameObject.name;
			int index = 0;
			Transform parent = t.parent;
			for (int i = 0; parent != null && i < parent.childCount && parent.GetChild(i) != t; i++)
			{
				GameObject sibling = parent.GetChild(i).gameObject;
				if (sibling.name == name && sibling.activeInHierarchy)
				{
					index++;
				}
			}
			name = index > 0 ? name + "[" + index + "]" : name;
			path = path == null ? name : name + "/" + path;
		}
		return path;
	}

	// ---------------------------------------------------------------- what the user sees

	/// <summary>
	/// What is on screen: the panels that are showing (the stacks' top panels, open pop-ups and
	/// toggled panels), each headed by "# path", then one line per visible label, input, toggle,
	/// button, sprite or image with its path.
	/// </summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		Walk(Scene.UIRoot.transform, sb);
		return sb.ToString().TrimEnd();
	}

	void Walk(Transform t, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		UIRect rect = go.GetComponent<UIRect>();
		if (!go.activeSelf || go == Scene.Prefabs || rect != null && rect.alpha <= 0f)
		{
			return;
		}
		Transform parent = t.parent;
		// An input's and a button's own label are shown on their line.
		if (parent != null && (parent.GetComponent<UIInput>() != null || (parent.GetComponent<UIButton>() != null || parent.GetComponent<UIToggle>() != null) && go.name == "Label"))
		{
			return;
		}
		if (go.GetComponent<PanelAnchor>() != null)
		{
			sb.Append("# ").AppendLine(PathOf(go));
		}
		string what = Describe(go);
		if (what != null)
		{
			sb.Append("  ").Append(PathOf(go)).Append("  ").AppendLine(what);
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Walk(t.GetChild(i), sb);
		}
	}

	static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		UIInput input = go.GetComponent<UIInput>();
		UIButton button = go.GetComponent<UIButton>();
		UIToggle toggle = go.GetComponent<UIToggle>();
		UILabel label = go.GetComponent<UILabel>();
		if (input != null)
		{
			string hint = input.value.Length == 0 ? Text(go.transform.Find("Hint")) : null;
			parts.Add("input \"" + input.value + "\"" + (hint != null ? " (" + hint + ")" : "") + (input.defaultColor == Color.red ? " red" : ""));
		}
		else if (button != null || toggle != null)
		{
			Collider2D collider = go.GetComponent<Collider2D>();
			string text = label != null && label.text.Length > 0 ? label.text : Text(go.transform.Find("Label"));
			parts.Add((toggle != null ? "toggle " + (toggle.value ? "[x]" : "[ ]") : "button") + (text != null ? " \"" + text + "\"" : "")
				+ (button != null && !button.isEnabled || collider != null && !collider.enabled ? " (off)" : ""));
		}
		else if (label != null && label.text.Length > 0)
		{
			parts.Add("\"" + label.text + "\"");
		}
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
		{
			parts.Add("sprite " + sprite.spriteName + (sprite.color != Color.white ? " " + ColorName(sprite.color) : ""));
		}
		UITexture texture = go.GetComponent<UITexture>();
		if (texture != null && texture.mainTexture != null)
		{
			parts.Add("image " + texture.mainTexture.width + "x" + texture.mainTexture.height);
		}
		Facebook.Unity.Example.MenuBase menu = go.GetComponent<Facebook.Unity.Example.MenuBase>();
		if (menu != null)
		{
			parts.Add("menu \"" + menu.LastResponse + "\"");
		}
		// The example scene's plain objects and a mini-game's moving pieces show where they are.
		if (parts.Count == 0 && go.GetComponent<UIRect>() == null && go.transform.parent != null && go.transform.root.name == "Examples" || Moves(go))
		{
			parts.Add("at (" + go.transform.position.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + go.transform.position.y.ToString("0.#", CultureInfo.InvariantCulture) + ")");
		}
		return parts.Count > 0 ? string.Join(" ", parts) : null;
	}

	/// <summary>The bird, the obstacles and goal its lane generators drop, fruit and bombs, the frog, and the cars and logs.</summary>
	static bool Moves(GameObject go)
	{
		FrogSpriteScript cell = go.GetComponent<FrogSpriteScript>();
		return go.GetComponent<PlayerControllerScript>() != null || go.transform.parent != null && go.transform.parent.GetComponent<GeneratorObstacolesScript>() != null
			|| go.GetComponent<Fruit>() != null || go.GetComponent<FrogPlayerScript>() != null || cell != null && !cell.frogLayer.IsLayerStatic();
	}

	/// <summary>A tinted sprite's colour (e.g. a lit pad), by name where it has one.</summary>
	static string ColorName(Color c)
	{
		foreach (var (name, value) in new[] { ("green", Color.green), ("red", Color.red), ("yellow", Color.yellow), ("blue", Color.blue), ("cyan", Color.cyan), ("grey", new Color(0.5f, 0.5f, 0.5f)), ("black", Color.black) })
		{
			if (c == value)
			{
				return name;
			}
		}
		return string.Format("#{0:x2}{1:x2}{2:x2}", (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255));
	}

	static string Text(Transform t)
	{
		UILabel label = t != null && t.gameObject.activeSelf ? t.GetComponent<UILabel>() : null;
		return label != null && label.text.Length > 0 ? label.text : null;
	}
}
