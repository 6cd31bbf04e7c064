// Stand-in for the Unity engine: GameObject (activation, components, look-ups, messages) and Component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name;
            tr = new Transform { go = this };
            comps.Add(tr);
            EngineLoop.roots.Add(this);
        }

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws a UnityException when the tag
        /// is not defined in the Tag Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer in this stub, unlike Unity, which accepts only layers 0
        /// to 31 and logs an error for other values.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (tr.parentT is null || tr.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) Activation(this, !was);
        }

        // Runs Awake/OnEnable (on) or OnDisable (off) over a subtree whose active-in-hierarchy state just changed.
        internal static void Activation(GameObject go, bool on)
        {
            if (go.activeInHierarchy != on) return;
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || go.activeInHierarchy != on) continue;
                if (on) b.Activate();
                else b.Deactivate();
            }
            foreach (var t in go.tr.children.ToArray())
                if (t.go.selfActive && !t.go.destroyed) Activation(t.go, on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent (m_Type0) is added here, whereas Unity
            // also adds the types given in m_Type1 and m_Type2.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAssignableFrom(type) && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = Create(type);
            comps.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        // Makes a component whose gameObject is already set while its constructor runs.
        internal Component Create(Type type)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.go = this;
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
            if (c is MonoBehaviour b) EngineLoop.behaviours.Add(b);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var t in tr.children) { c = t.go.GetComponentInChildren<T>(includeInactive); if (c != null) return c; }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool inactive)
        {
            if (!inactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (var t in tr.children) t.go.Collect(list, inactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = tr; !(t is null); t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (var go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy || go.objName != path[path.Length - 1]) continue;
                var t = go.tr;
                int i = path.Length - 1;
                while (i > 0 && !(t.parentT is null) && t.parentT.go.objName == path[i - 1]) { t = t.parentT; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.parentT is null)) return go;
            }
            return null;
        }
        /// <summary>
        /// An undefined tag simply yields an empty array in this stub, unlike Unity, which throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineLoop.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = tr; !(t is null); t = t.parentT) any |= Messages.Send(t.go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object value)
        {
            bool any = Messages.Send(this, methodName, value);
            foreach (var t in tr.children.ToArray())
                if (t.go.activeInHierarchy) any |= t.go.Broadcast(methodName, value);
            return any;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) { selfActive = false; Activation(this, false); }
            Teardown();
            tr.Detach();
        }
        void Teardown()
        {
            foreach (var t in tr.children.ToArray()) t.go.Teardown();
            foreach (var c in comps.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken) Messages.Magic(b, "OnDestroy");
                c.Kill();
            }
            destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { go.DestroyNow(); return; }
            if (this is MonoBehaviour b)
            {
                b.Disable();
                if (b.awoken) Messages.Magic(b, "OnDestroy");
            }
            Kill();
        }
        internal void Kill()
        {
            destroyed = true;
            go.comps.RemoveAll(x => ReferenceEquals(x, this));
            if (this is MonoBehaviour b) b.Stopped();
        }
    }

    // Finds and calls methods by name (Unity messages, SendMessage, Invoke), cached per type.
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = m;
        }

        // Calls the method with the value if it takes one; returns whether the method exists.
        internal static bool Call(Component target, string name, object value = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            Run(() => m.Invoke(target, args));
            return true;
        }

        // Calls a Unity message (Awake, Update, OnTriggerEnter2D...) when the type declares it with these arguments.
        internal static void Magic(Component target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name);
            // A method declared with a different number of parameters is skipped here, while Unity
            // still calls collision messages such as OnCollisionEnter when they are declared
            // without their parameter.
            if (m != null && m.GetParameters().Length == args.Length) Run(() => m.Invoke(target, args.Length == 0 ? null : args));
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed) any |= Call(c, name, value);
            return any;
        }

        // Runs a game callback; an exception is logged and the loop goes on, as in Unity.
        internal static void Run(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
