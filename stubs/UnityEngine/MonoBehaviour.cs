// Stand-in for the Unity engine: Behaviour, MonoBehaviour (life cycle, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour b && b.awoken) { if (value) b.Enable(); else b.Disable(); }
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        // The object became active in the hierarchy (or the behaviour was added to an active object).
        internal void Activate()
        {
            if (!awoken) { awoken = true; Messages.Magic(this, "Awake"); }
            Enable();
        }
        // The object left the hierarchy's active part: OnDisable and its coroutines stop.
        internal void Deactivate()
        {
            Disable();
            StopAllCoroutines();
        }
        // OnEnable and OnDisable alternate: OnDisable only follows an OnEnable.
        internal void Enable()
        {
            if (live || !enabledFlag || destroyed || !go.activeInHierarchy) return;
            live = true;
            Messages.Magic(this, "OnEnable");
        }
        internal void Disable()
        {
            if (!live) return;
            live = false;
            Messages.Magic(this, "OnDisable");
        }
        internal void Stopped()
        {
            StopAllCoroutines();
            CancelInvoke();
            EngineLoop.behaviours.RemoveAll(x => ReferenceEquals(x, this));
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }), methodName);
        }
        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, methodName = methodName };
            co.stack.Push(routine);
            EngineLoop.routines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in EngineLoop.routines) if (co.owner == this && co.methodName == methodName) co.done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (var co in EngineLoop.routines) if (ReferenceEquals(co.owner, this)) co.done = true;
        }

        public void Invoke(string methodName, float time) => Schedule(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Schedule(methodName, time, repeatRate);
        void Schedule(string methodName, float time, float rate)
        {
            if (destroyed) return;
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + Math.Max(0f, time), rate = rate });
        }
        public void CancelInvoke() => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    // A running coroutine: a stack of IEnumerators (nested ones pushed) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done, inEof;

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame && (frame < Time.frameCount || !inEof);
            if (endOfFrame || frame >= Time.frameCount) return false;
            switch (wait)
            {
                case WaitForSeconds w: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more = false;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator e && !(y is CustomYieldInstruction)) { stack.Push(e); continue; }
                wait = y;
                frame = Time.frameCount;
                inEof = EngineLoop.inEndOfFrame;
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// Nothing in the Animator here calls this, so an override never runs in this stub; Unity
        /// calls it when a state of the controller is entered.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
