// Stand-in for the Unity engine: Object (Unity's null rule, Destroy, Instantiate), attributes and small enums.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => (o is null || o is Object) && this == (Object)o;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null) && !obj.destroyed) EngineLoop.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!(obj is null) && !obj.destroyed) obj.DestroyNow();
        }
        internal virtual void DestroyNow() => destroyed = true;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return (T)(Object)Cloner.CloneTree(go, parent, instantiateInWorldSpace);
            // A Transform is not treated as a component here, so it falls through to the shallow
            // copy below instead of cloning its GameObject as Unity does.
            if (original is Component c && !(c is Transform))
            {
                GameObject root = Cloner.CloneTree(c.gameObject, parent, instantiateInWorldSpace);
                return (T)(Object)root.comps[c.gameObject.comps.IndexOf(c)];
            }
            // Any other object (a ScriptableObject, material or clip) is copied member by member,
            // so its arrays, lists and other references stay shared with the original; Unity's
            // copy duplicates serialized arrays and lists.
            var copy = (T)original.MemberwiseClone();
            copy.objName = original.objName + "(Clone)";
            return copy;
        }
    }

    public class ScriptableObject : Object { }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
        /// <summary>
        /// Jumps from 0 to 1 with nothing between, unlike Unity, which reports intermediate
        /// progress while the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Italian = 21, Portuguese = 28, Unknown = 42 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
    }
}

namespace UnityEngine
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine.Events;

    // Instantiate's copy of a GameObject tree: field values copied, references into the tree pointed at the clones.
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject original, Transform parent, bool worldStays)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Copy(original, map);
            root.objName = original.objName + "(Clone)";
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            root.tr.SetParent(parent, false);
            if (worldStays || parent is null)
            {
                root.tr.position = original.tr.position;
                root.tr.eulerAngles = original.tr.eulerAngles;
                root.tr.localScale = parent is null ? original.tr.lossyScale : Transform.Div(original.tr.lossyScale, parent.lossyScale);
            }
            if (root.activeInHierarchy) GameObject.Activation(root, true);
            return root;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            var g = new GameObject(o.objName) { tag = o.tag, layer = o.layer };
            g.selfActive = o.selfActive;
            map[o] = g;
            map[o.tr] = g.tr;
            g.tr.localPosition = o.tr.localPosition;
            g.tr.localEulerAngles = o.tr.localEulerAngles;
            g.tr.localScale = o.tr.localScale;
            foreach (var c in o.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = g.Create(c.GetType());
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var t in o.tr.children)
            {
                var child = Copy(t.go, map);
                EngineLoop.roots.RemoveAll(x => ReferenceEquals(x, child));
                child.tr.parentT = g.tr;
                g.tr.children.Add(child.tr);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            // Every instance field is copied, private and [NonSerialized] ones included; Unity
            // copies only serialized fields, so there an unserialized field keeps the value its
            // initializer gives the new component.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is UnityEventBase ev) return ev.CloneFor(x => x != null && map.TryGetValue(x, out var y) ? y : x);
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) list.Add(Remap(e, map));
                return list;
            }
            // Any other collection (Dictionary, HashSet, Stack, Queue) gets its own copy; made twice, so a Stack keeps its order.
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic" && v is IEnumerable) return Activator.CreateInstance(t, Activator.CreateInstance(t, v));
            // A [Serializable] plain class of the game or a library is copied too, as Unity's serializer does.
            if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)
                || t.Assembly == typeof(object).Assembly || v is Object) return v;
            var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = o;
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(o, Remap(f.GetValue(v), map));
            return o;
        }
    }
}
