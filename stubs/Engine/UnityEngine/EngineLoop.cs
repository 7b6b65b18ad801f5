// Stand-in for the Unity player's frame loop (not Unity's code): one clock, one frame at a time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Drives frames: pending Start, Update, coroutines, animators, LateUpdate, tweens, tasks, Invoke, end-of-frame destroys.</summary>
    public static class EngineLoop
    {
        /// <summary>DOTween's stand-in ticks its tweens here, once a frame after LateUpdate.</summary>
        public static event Action TweenUpdate;
        /// <summary>UniTask's and UniRx's stand-ins run their frame-bound work here, after the tweens.</summary>
        public static event Action TaskUpdate;
        /// <summary>Raised by Reset so other stand-ins can drop their pending work.</summary>
        public static event Action Resetting;

        /// <summary>Unscaled seconds one frame lasts (Time.deltaTime before timeScale).</summary>
        public static float FrameDelta = 1f / 60f;
        /// <summary>Set by Application.Quit; the Player stops its loop when it is true.</summary>
        public static bool QuitRequested { get; set; }

        public static int FrameCount { get; private set; }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static bool inStep;

        /// <summary>As Unity's player does, the loop's thread gets a SynchronizationContext whose posts (continuations of
        /// plain .NET awaits such as Task.Delay) run on the frame loop, each frame before TaskUpdate.</summary>
        sealed class FrameContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback d, object state)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            internal void Run()
            {
                for (int n = posted.Count; n > 0 && posted.TryDequeue(out var w); n--)
                    try { w.d(w.state); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        static readonly FrameContext context = new FrameContext();
        static void Install() { if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context); }

        internal static void QueueStart(MonoBehaviour mb) => startQueue.Add(mb);
        internal static void QueueDestroy(Object o) => destroyQueue.Add(o);
        internal static void DelayedDestroy(Object o, float at) => delayedDestroys.Add((o, at));

        public static void Step()
        {
            inStep = true;
            Install();
            try
            {
                FrameCount++;
                Time.Advance(FrameDelta);
                RunStarts();
                foreach (var mb in Behaviours()) if (Live(mb)) mb.CallMessage("Update");
                RunStarts();
                foreach (var co in Coroutines.ToArray()) co.Tick(false);
                Animator.UpdateAll();
                foreach (var mb in Behaviours()) if (Live(mb)) mb.CallMessage("LateUpdate");
                TweenUpdate?.Invoke();
                context.Run();
                TaskUpdate?.Invoke();
                RunInvokes();
                foreach (var co in Coroutines.ToArray()) co.Tick(true);
                Coroutines.RemoveAll(c => c.done);
                EndOfFrame();
            }
            finally { inStep = false; }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Steps frames until the condition holds or maxFrames pass; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.started && mb.enabledField && mb.go != null && mb.go.activeInHierarchy;

        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is MonoBehaviour mb) l.Add(mb);
            return l;
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in list) mb.RunStart();
            }
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.owner == null) { invokes.Remove(e); continue; }
                if (Time.time < e.at) continue;
                if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
                e.owner.CallMessage(e.method);
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));

        static void EndOfFrame()
        {
            foreach (var d in delayedDestroys.ToArray())
                if (Time.time >= d.at) { delayedDestroys.Remove(d); Object.Destroy(d.obj); }
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) if (o) o.DestroyNow();
            }
            SceneManagement.SceneManager.ProcessPending();
        }

        /// <summary>Destroys every object, clears pending work, time, scene and the quit flag (a clean start for tests).</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToArray()) if (go.transform.parent == null && !go.destroyed) go.DestroyNow();
            foreach (var go in Objects.ToArray()) if (!go.destroyed) go.DestroyNow();
            Objects.Clear();
            foreach (var a in Assets.ToArray()) a.destroyed = true;
            Assets.Clear();
            Coroutines.Clear(); startQueue.Clear(); destroyQueue.Clear(); delayedDestroys.Clear(); invokes.Clear();
            FrameCount = 0;
            QuitRequested = false;
            Time.ResetClock();
            context.posted.Clear();
            Install();
            SceneManagement.SceneManager.ResetScenes();
            Resetting?.Invoke();
        }
    }
}
