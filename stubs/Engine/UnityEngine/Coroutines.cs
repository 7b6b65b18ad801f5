// Stand-in for UnityEngine's coroutine types (not Unity's code): yield instructions, Coroutine and AsyncOperation on the engine clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        /// <summary>
        /// Unity's WaitForSecondsRealtime takes the seconds in its constructor; this stub has only
        /// the parameterless one, so waitTime must be set through this property.
        /// </summary>
        public float waitTime { get; set; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) until = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        /// <summary>
        /// This stub has no constructor that takes the predicate, unlike Unity's
        /// WaitUntil(Func&lt;bool&gt;), so the field keeps its null default.
        /// </summary>
        readonly Func<bool> predicate;
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        /// <summary>
        /// This stub has no WaitWhile(Func&lt;bool&gt;) constructor, which Unity provides, so the
        /// predicate stays null here too.
        /// </summary>
        readonly Func<bool> predicate;
        public override bool keepWaiting => predicate();
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        float resumeAt;
        int lastFrame = -1;
        internal bool done;
        /// <summary>Raised once when the coroutine ends or is stopped (for awaiters in other stand-ins).</summary>
        internal event Action Finished;
        internal bool isDone => done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal void Stop()
        {
            if (done) return;
            done = true;
            stack.Clear();
            owner?.coroutines.Remove(this);
            EngineLoop.Coroutines.Remove(this);
            var f = Finished; Finished = null; f?.Invoke();
        }

        internal void Tick(bool endOfFrame)
        {
            if (done) return;
            if (owner == null || owner.go == null || !owner.go.activeInHierarchy) { Stop(); return; }
            if (endOfFrame != waitFor is WaitForEndOfFrame) return;
            if (!endOfFrame && lastFrame == EngineLoop.FrameCount) return;
            if (!Ready()) return;
            Resume();
        }

        bool Ready()
        {
            switch (waitFor)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Resume()
        {
            lastFrame = EngineLoop.FrameCount;
            waitFor = null;
            while (!done)
            {
                if (stack.Count == 0) { Stop(); return; }
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) { waitFor = null; return; }
                waitFor = y;
                if (y is WaitForSeconds ws) resumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }
    }

    /// <summary>A scene load or unload that finishes on the frame loop.</summary>
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool isDone => done;
        /// <summary>
        /// Unity's AsyncOperation exposes a completed event and a progress value; this stub has
        /// neither, so nothing outside the class can set this callback.
        /// </summary>
        Action<AsyncOperation> onCompleted;
        internal void Complete()
        {
            if (done) return;
            done = true;
            var c = onCompleted; onCompleted = null; c?.Invoke(this);
        }
    }
}
