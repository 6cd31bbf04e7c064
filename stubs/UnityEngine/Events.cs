// Stand-in for the Unity engine: UnityEvent with runtime listeners and inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class Call { public Object target; public string method; public object[] fixedArgs; }
        internal List<Call> persistent = new List<Call>();
        private protected Delegate runtime;

        // Wires a call the way the inspector does: target's method by name, given the event's arguments if it
        // takes them, else no arguments.
        public void AddPersistentListener(Object target, string methodName) =>
            persistent.Add(new Call { target = target, method = methodName });
        // The inspector's "static argument" form, e.g. GameObject.SetActive with false.
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            persistent.Add(new Call { target = target, method = methodName, fixedArgs = new[] { argument } });

        public void RemoveAllListeners() => runtime = null;

        private protected void Fire(params object[] args)
        {
            foreach (var c in persistent.ToArray())
            {
                if (c.target == null) continue;
                object[] use = c.fixedArgs ?? args;
                var m = FindMethod(c.target.GetType(), c.method, use.Length) ?? FindMethod(c.target.GetType(), c.method, 0);
                if (m == null) { Debug.LogError("Missing method " + c.method + " on " + c.target.name); continue; }
                try { m.Invoke(c.target, m.GetParameters().Length == 0 ? null : use); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
        }

        static MethodInfo FindMethod(Type t, string name, int argc)
        {
            for (; t != null; t = t.BaseType)
            {
                // Methods are matched by name and parameter count only, ignoring parameter types,
                // unlike Unity, which looks up a persistent call's method by its argument types.
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                if (m != null) return m;
            }
            return null;
        }

        // The copy Instantiate makes: persistent calls re-pointed through map, runtime listeners left behind.
        internal UnityEventBase CloneFor(Func<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.runtime = null;
            copy.persistent = persistent.Select(c => new Call { target = (Object)map(c.target), method = c.method, fixedArgs = c.fixedArgs }).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => runtime = Delegate.Combine(runtime, call);
        public void RemoveListener(UnityAction call) => runtime = Delegate.Remove(runtime, call);
        public void Invoke()
        {
            if (persistent.Count > 0) Fire();
            ((UnityAction)runtime)?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime = Delegate.Combine(runtime, call);
        public void RemoveListener(UnityAction<T0> call) => runtime = Delegate.Remove(runtime, call);
        public void Invoke(T0 arg0)
        {
            if (persistent.Count > 0) Fire(arg0);
            ((UnityAction<T0>)runtime)?.Invoke(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => runtime = Delegate.Combine(runtime, call);
        public void RemoveListener(UnityAction<T0, T1> call) => runtime = Delegate.Remove(runtime, call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            if (persistent.Count > 0) Fire(arg0, arg1);
            ((UnityAction<T0, T1>)runtime)?.Invoke(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => runtime = Delegate.Combine(runtime, call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => runtime = Delegate.Remove(runtime, call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            if (persistent.Count > 0) Fire(arg0, arg1, arg2);
            ((UnityAction<T0, T1, T2>)runtime)?.Invoke(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => runtime = Delegate.Combine(runtime, call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => runtime = Delegate.Remove(runtime, call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            if (persistent.Count > 0) Fire(arg0, arg1, arg2, arg3);
            ((UnityAction<T0, T1, T2, T3>)runtime)?.Invoke(arg0, arg1, arg2, arg3);
        }
    }
}
