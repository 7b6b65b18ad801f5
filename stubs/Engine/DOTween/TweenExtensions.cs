// Stand-in for DOTween's DOTween/TweenSettingsExtensions/TweenExtensions (not DOTween's code): chain settings and control.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null) return t;
            t.easeType = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t == null) return t;
            t.easeType = ease;
            t.easeOvershootOrAmplitude = amplitude;
            t.easePeriod = period;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.SetLoops(loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween => SetLink(t, gameObject, LinkBehaviour.KillOnDestroy);

        public static T SetLink<T>(this T t, GameObject gameObject, LinkBehaviour behaviour) where T : Tween
        {
            if (t == null) return t;
            t.linkTarget = gameObject;
            t.linkBehaviour = behaviour;
            t.linkWasActive = gameObject != null && gameObject.activeInHierarchy;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null) return t;
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null) return t;
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.isPlaying = !t.completed;
            return t;
        }

    }
}
