// Stand-in for DOTween's Tween/Tweener/Sequence core (not DOTween's code): tweens advance on EngineLoop.TweenUpdate by engine time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum ScrambleMode { None }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum LinkBehaviour { PauseOnDisable, PauseOnDisablePlayOnEnable, PauseOnDisableRestartOnEnable, PlayOnEnable, RestartOnEnable, KillOnDisable, KillOnDestroy, CompleteOnDisable, CompleteAndKillOnDisable }

    /// <summary>A timed animation. Time runs only while it is active, playing and not nested in a Sequence.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool active = true;
        internal bool isSequenced;
        internal Sequence parent;
        internal UnityEngine.Object target;
        internal GameObject linkTarget;
        internal LinkBehaviour linkBehaviour;
        internal bool linkWasActive = true;

        internal float delayElapsed;
        internal float position;      // time since start, after the delay
        internal bool started;
        internal bool completed;
        internal int completedLoops;

        public TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;

        protected Tween() { TweenManager.Add(this); }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Called once when the tween starts (after its delay): tweeners read their start value here.</summary>
        internal virtual void Startup() { }
        /// <summary>Applies the state at a time within one loop (0..duration), loop index given.</summary>
        internal abstract void ApplyLoop(float loopTime, int loopIndex);

        /// <summary>Advances by dt (the delay is consumed first).</summary>
        internal void Advance(float dt)
        {
            if (!active) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            GotoPosition(position + dt);
        }

        /// <summary>Moves to a time since start (after the delay), firing callbacks on the way.</summary>
        internal void GotoPosition(float pos)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            if (pos < 0f) pos = 0f;
            position = pos;
            bool done;
            int loopIndex;
            float loopTime;
            if (loops >= 0 && pos >= FullDuration)
            {
                done = true;
                loopIndex = Math.Max(loops, 1) - 1;
                loopTime = duration;
            }
            else
            {
                done = false;
                loopIndex = duration > 0f ? (int)(pos / duration) : 0;
                loopTime = pos - loopIndex * duration;
            }
            int nowCompleted = done ? Math.Max(loops, 1) : loopIndex;
            ApplyLoop(loopTime, loopIndex);
            onUpdate?.Invoke();
            while (completedLoops < nowCompleted && active)
            {
                completedLoops++;
                onStepComplete?.Invoke();
            }
            if (done && !completed && active)
            {
                completed = true;
                isPlaying = false;
                onComplete?.Invoke();
                if (autoKill && !isSequenced) DoKill(false);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && !completed)
            {
                if (!started || delayElapsed < delay) delayElapsed = delay;
                GotoPosition(loops < 0 ? position : FullDuration);
                if (!active) return;
            }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
            KillChildren();
        }

        internal virtual void KillChildren() { }

        internal void DoRestart()
        {
            if (!active) return;
            delayElapsed = 0f;
            completedLoops = 0;
            completed = false;
            if (started) GotoPosition(0f);
            isPlaying = true;
        }

        /// <summary>Eases a time within a loop into a progress factor (Yoyo runs odd loops backwards).</summary>
        internal float Progress(float loopTime, int loopIndex)
        {
            if (duration <= 0f) return loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? 0f : 1f;
            float t = loopTime;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) t = duration - loopTime;
            return EaseManager.Evaluate(easeType, t, duration, easeOvershootOrAmplitude, easePeriod);
        }

        /// <summary>False when the object it animates (or is linked to) was destroyed.</summary>
        internal bool TargetAlive()
        {
            if (!ReferenceEquals(target, null) && target == null) return false;
            if (!ReferenceEquals(linkTarget, null) && linkTarget == null) return false;
            return true;
        }
    }

    /// <summary>A tween of one value from a start to an end.</summary>
    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastAppendAt;

        internal Sequence() { easeType = Ease.Linear; }

        void Place(Tween t, float at)
        {
            if (t == null) return;
            TweenManager.Remove(t);
            t.isSequenced = true;
            t.parent = this;
            t.isPlaying = true;
            items.Add(new Item { at = at, tween = t });
            float end = at + t.delay + (t.loops < 0 ? t.duration : t.FullDuration);
            if (end > duration) duration = end;
        }

        public Sequence Append(Tween t) { float at = duration; lastAppendAt = at; Place(t, at); return this; }
        public Sequence Join(Tween t) { Place(t, lastAppendAt); return this; }
        public Sequence AppendInterval(float interval) { lastAppendAt = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { items.Add(new Item { at = duration, callback = callback }); return this; }

        internal override void ApplyLoop(float loopTime, int loopIndex)
        {
            if (loopIndex != lastLoop)
            {
                lastLoop = loopIndex;
                foreach (Item i in items)
                {
                    i.fired = false;
                    if (i.tween != null && loopIndex > 0) { i.tween.completed = false; i.tween.completedLoops = 0; i.tween.delayElapsed = 0f; }
                }
            }
            float t = duration > 0f ? Progress(loopTime, loopIndex) * duration : loopTime;
            var ordered = new List<Item>(items);
            ordered.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (Item i in ordered)
            {
                if (!active) return;
                if (t < i.at) continue;
                if (i.callback != null)
                {
                    if (!i.fired) { i.fired = true; i.callback(); }
                    continue;
                }
                Tween tw = i.tween;
                if (!tw.active) continue;
                float local = t - i.at;
                float len = tw.loops < 0 ? tw.duration : tw.FullDuration;
                if (local < tw.delay) continue;
                if (tw.completed) continue;
                tw.delayElapsed = tw.delay;
                tw.GotoPosition(Math.Min(local - tw.delay, len));
            }
        }
        int lastLoop;

        internal override void KillChildren()
        {
            foreach (Item i in items) if (i.tween != null && i.tween.active) { i.tween.isSequenced = false; i.tween.DoKill(false); }
        }
    }

    /// <summary>Holds the live tweens and ticks them once a frame on the engine clock.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; EngineLoop.TweenUpdate += Update; EngineLoop.Resetting += tweens.Clear; }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !ReferenceEquals(t.target, target)) continue;
                t.DoKill(complete);
                killed++;
            }
            return killed;
        }


        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced) continue;
                if (!t.TargetAlive()) { t.DoKill(false); continue; }
                if (!ReferenceEquals(t.linkTarget, null) && !Linked(t)) continue;
                if (!t.isPlaying) continue;
                t.Advance(dt);
            }
        }

        /// <summary>Applies SetLink's behaviour; false while the tween must not run this frame.</summary>
        static bool Linked(Tween t)
        {
            bool nowActive = t.linkTarget.activeInHierarchy;
            bool was = t.linkWasActive;
            t.linkWasActive = nowActive;
            if (nowActive)
            {
                if (!was && t.linkBehaviour == LinkBehaviour.PauseOnDisablePlayOnEnable || !was && t.linkBehaviour == LinkBehaviour.PlayOnEnable) t.isPlaying = true;
                if (!was && (t.linkBehaviour == LinkBehaviour.RestartOnEnable || t.linkBehaviour == LinkBehaviour.PauseOnDisableRestartOnEnable)) t.DoRestart();
                return true;
            }
            switch (t.linkBehaviour)
            {
                case LinkBehaviour.KillOnDisable: t.DoKill(false); return false;
                case LinkBehaviour.CompleteOnDisable: if (!t.completed) t.DoKill(false); return false;
                case LinkBehaviour.CompleteAndKillOnDisable: t.DoKill(true); return false;
                case LinkBehaviour.KillOnDestroy: return true;
                default: if (was) t.isPlaying = false; return false;
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener of a T1 value; T2 is how its end value is stored, TPlugOptions the options type.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal Func<T1, T2, float, T1> lerp;
        internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = getter();
            onStartup?.Invoke(this);
        }

        internal override void ApplyLoop(float loopTime, int loopIndex)
        {
            setter(lerp(startValue, endValue, Progress(loopTime, loopIndex)));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct VectorOptions {  }
    public struct FloatOptions {  }
    public struct ColorOptions {  }
    public struct StringOptions { public bool richTextEnabled; public ScrambleMode scrambleMode; }
    public struct QuaternionOptions {  }
    public struct PathOptions { public PathMode mode; }
}
