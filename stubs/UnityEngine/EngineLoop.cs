// Stand-in for the Unity engine: the frame loop (EngineLoop), Time, Debug, Application, Screen, Handheld and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static bool inEndOfFrame;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        public static bool QuitRequested { get; internal set; }
        /// <summary>HTTP requests (WWW, UnityWebRequest) sent and not yet answered: tests let them land before the next frame.</summary>
        public static int PendingRequests => Http.Pending;
        public static IEnumerable<GameObject> RootObjects => roots.ToArray();

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(roots.Select(g => g.tr).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.go;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void QueueDestroy(Object obj, float t) => doomed.Add((obj, Time.time + t));

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            var snap = behaviours.ToArray();
            foreach (var b in snap)
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Messages.Magic(b, "Start"); }
            // FixedUpdate runs exactly once per Step, and physics advances by the whole
            // Time.deltaTime; Unity runs FixedUpdate zero or more times per frame, in steps of
            // fixedDeltaTime.
            Each(snap, "FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            Each(snap, "Update");
            Resume(false);
            RunInvokes();
            Each(snap, "LateUpdate");
            inEndOfFrame = true;
            Resume(true);
            inEndOfFrame = false;
            for (int guard = 0; guard < 10; guard++)
            {
                var due = doomed.Where(d => d.at <= Time.time).ToList();
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) Object.DestroyImmediate(d.obj);
            }
        }

        static void Each(MonoBehaviour[] snap, string message)
        {
            foreach (var b in snap)
                if (b.started && b.isActiveAndEnabled) Messages.Magic(b, message);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
                if (co.Ready(endOfFrame)) co.Advance();
            routines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                for (int n = 0; n < 1000 && inv.at <= Time.time && invokes.Contains(inv); n++)
                {
                    if (inv.owner.destroyed) { invokes.Remove(inv); break; }
                    if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                    var m = Messages.Find(inv.owner.GetType(), inv.method);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    else Messages.Call(inv.owner, inv.method);
                    if (inv.rate <= 0) break;
                }
            }
        }

        public static void Reset()
        {
            foreach (var g in roots.ToArray()) Object.DestroyImmediate(g);
            roots.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1080, 1920);
            Handheld.VibrateCount = 0;
            Application.LastOpenedURL = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Advertisements.Advertisement.Reset();
            PlayerPrefs.Load();
            Physics2D.Reset();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // realtimeSinceStartup follows the simulated frame deltas, unscaled by timeScale,
            // rather than a real clock as in Unity.
            realtimeSinceStartup += dt;
            // deltaTime is not capped here; Unity limits it by Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static bool Quiet;
        static string Text(object m) => m?.ToString() ?? "Null";
        public static void Log(object message) { if (!Quiet) Console.Error.WriteLine("[Log] " + Text(message)); }
        public static void LogWarning(object message) { if (!Quiet) Console.Error.WriteLine("[Warning] " + Text(message)); }
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("[Exception] " + exception);
    }

    public static class Application
    {
        static string folder;

        /// <summary>
        /// dataPath is the program's own folder, and persistentDataPath is a subfolder of the temp
        /// "game-data" folder or of the folder given to SetDataFolder; Unity picks both paths from
        /// the project and platform.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath => Path.Combine(Folder, "persistent");
        internal static string Folder { get { if (folder == null) SetDataFolder(Path.Combine(Path.GetTempPath(), "game-data")); return folder; } }

        public static void SetDataFolder(string dataFolder)
        {
            folder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Path.Combine(folder, "persistent"));
            PlayerPrefs.Load();
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>The network as the game sees it; a test sets NotReachable to take the game offline (EngineLoop.Reset restores it).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string LastOpenedURL { get; internal set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Console.Error.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            // Only QuitRequested is set and OnApplicationQuit is sent to awoken behaviours that
            // are not destroyed. The process keeps running and frames can still be stepped,
            // whereas a Unity player quits.
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            foreach (var b in EngineLoop.behaviours.ToArray())
                if (b.awoken && !b.destroyed) Messages.Magic(b, "OnApplicationQuit");
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get; private set; } = 420;
        public static void SetResolution(int w, int h) { width = w; height = h; }
    }

    public static class Handheld
    {
        public static int VibrateCount { get; internal set; }
        public static void Vibrate() { VibrateCount++; Console.Error.WriteLine("[Vibrate]"); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // Keys and one pointer (mouse button 0 and touch 0), fed by the host or a test; at most one change per key
    // or pointer is taken per frame, the rest waits for the next frames.
    public static class Input
    {
        static readonly Queue<(KeyCode key, bool down)> keyFeed = new Queue<(KeyCode, bool)>();
        static readonly Queue<(Vector3 pos, bool down)> pointerFeed = new Queue<(Vector3, bool)>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static bool pointerHeld, pointerReleased;
        static Vector3 lastPointer;
        static Touch touch;

        public static void FeedKey(KeyCode key, bool down) => keyFeed.Enqueue((key, down));
        public static void FeedPointer(Vector3 screenPosition, bool down) => pointerFeed.Enqueue((screenPosition, down));

        internal static void BeginFrame()
        {
            pressed.Clear();
            var changed = new HashSet<KeyCode>();
            while (keyFeed.Count > 0 && !changed.Contains(keyFeed.Peek().key))
            {
                var (key, down) = keyFeed.Dequeue();
                if (down == held.Contains(key)) continue;
                changed.Add(key);
                if (down) { held.Add(key); pressed.Add(key); } else held.Remove(key);
            }
            pointerReleased = false;
            var before = mousePosition;
            TouchPhase phase = TouchPhase.Stationary;
            if (pointerFeed.Count > 0)
            {
                var (pos, down) = pointerFeed.Dequeue();
                mousePosition = pos;
                if (down && !pointerHeld) { pointerHeld = true; phase = TouchPhase.Began; before = pos; }
                else if (!down && pointerHeld) { pointerHeld = false; pointerReleased = true; phase = TouchPhase.Ended; }
                else if (pos != before) phase = TouchPhase.Moved;
            }
            lastPointer = before;
            // tapCount is always 1 here, while Unity counts quick taps at the same spot.
            touch = new Touch { position = mousePosition, deltaPosition = mousePosition - lastPointer, phase = phase, tapCount = 1 };
        }

        internal static void Reset()
        {
            keyFeed.Clear(); pointerFeed.Clear(); held.Clear(); pressed.Clear();
            pointerHeld = pointerReleased = false;
            mousePosition = lastPointer = Vector3.zero;
        }

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && pointerHeld;
        public static int touchCount => pointerHeld || pointerReleased ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return touch;
        }
        /// <summary>
        /// Always Portrait here; Unity reports the device's actual orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;
    }
}
