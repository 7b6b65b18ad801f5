// Stand-in for DOTween's shortcut extensions and UI/Sprite/Audio/TMP modules (not DOTween's code): each tweens one property.
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    internal static class Lerp
    {
        internal static float F(float a, float b, float p) => a + (b - a) * p;
        internal static Vector2 V2(Vector2 a, Vector2 b, float p) => new Vector2(F(a.x, b.x, p), F(a.y, b.y, p));
        internal static Vector3 V3(Vector3 a, Vector3 b, float p) => new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p));
        internal static Color C(Color a, Color b, float p) => new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p));
        internal static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
        internal static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        internal static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v;

        internal static TweenerCore<T1, T2, TO> To<T1, T2, TO>(UnityEngine.Object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 end, float duration, Func<T1, T2, float, T1> lerp) where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO>(getter, setter, end, duration, lerp);
            t.target = target;
            return t;
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(UnityEngine.Object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, bool snapping)
            => To<Vector3, Vector3, VectorOptions>(target, g, s, end, d, (a, b, p) => Snap(V3(a, b, p), snapping));

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(UnityEngine.Object target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d, bool snapping)
            => To<Vector2, Vector2, VectorOptions>(target, g, s, end, d, (a, b, p) => Snap(V2(a, b, p), snapping));

        internal static TweenerCore<float, float, FloatOptions> F(UnityEngine.Object target, DOGetter<float> g, DOSetter<float> s, float end, float d, bool snapping = false)
            => To<float, float, FloatOptions>(target, g, s, end, d, (a, b, p) => Snap(F(a, b, p), snapping));

        internal static TweenerCore<Color, Color, ColorOptions> C(UnityEngine.Object target, DOGetter<Color> g, DOSetter<Color> s, Color end, float d)
            => To<Color, Color, ColorOptions>(target, g, s, end, d, C);

        internal static TweenerCore<Color, Color, ColorOptions> Fade(UnityEngine.Object target, DOGetter<Color> g, DOSetter<Color> s, float endAlpha, float d)
            => To<Color, Color, ColorOptions>(target, g, s, default(Color), d, (a, b, p) => new Color(a.r, a.g, a.b, F(a.a, endAlpha, p)));

        /// <summary>A vibration around the start value that dies out and ends on it.</summary>
        internal static Vector3 Punch(Vector3 start, Vector3 punch, float p, int vibrato, float elasticity)
        {
            if (p >= 1f) return start;
            float k = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1f - p);
            if (k < 0f) k *= Math.Max(0f, Math.Min(1f, elasticity));
            return new Vector3(start.x + punch.x * k, start.y + punch.y * k, start.z + punch.z * k);
        }
    }

    /// <summary>Transform and Camera shortcuts.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Seeded with 0, so the shake offsets repeat the same way from run to run, unlike DOTween,
        /// which draws them from Unity's random generator.
        /// </summary>
        static readonly System.Random shakeRandom = new System.Random(0);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Lerp.V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Lerp.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => Lerp.F(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Lerp.F(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Lerp.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Lerp.F(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = Lerp.To<Vector3, Vector3, QuaternionOptions>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Lerp.V3);
            // Only FastBeyond360 skips the shortest-way fix. WorldAxisAdd and LocalAxisAdd are
            // handled here like Fast, with endValue taken as absolute angles, whereas DOTween adds
            // endValue to the current rotation in those two modes.
            if (mode != RotateMode.FastBeyond360)
            {
                // Fast: the shortest way round on each axis.
                t.onStartup = tw =>
                {
                    Vector3 s = tw.startValue, e = tw.endValue;
                    tw.endValue = new Vector3(s.x + Shortest(s.x, e.x), s.y + Shortest(s.y, e.y), s.z + Shortest(s.z, e.z));
                };
            }
            return t;
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
            => Lerp.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v => target.localPosition = Lerp.Snap(v, snapping), punch, duration,
                (s, p, x) => Lerp.Punch(s, p, x, vibrato, elasticity)).SetEase(Ease.Linear);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => Lerp.To<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (s, p, x) => Lerp.Punch(s, p, x, vibrato, elasticity)).SetEase(Ease.Linear);

        /// <summary>Shakes the local position randomly around its start, less and less if fadeOut, and ends on the start.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            int shakes = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[shakes + 1];
            float angle = (float)(shakeRandom.NextDouble() * 360.0);
            for (int i = 0; i < shakes; i++)
            {
                float k = fadeOut ? (float)(shakes - i) / shakes : 1f;
                angle = angle - 180f + (float)((shakeRandom.NextDouble() * 2 - 1) * randomness);
                double rad = angle * Math.PI / 180.0;
                offsets[i] = new Vector3((float)Math.Cos(rad) * strength * k, (float)Math.Sin(rad) * strength * k, 0f);
            }
            offsets[shakes] = Vector3.zero;
            return Lerp.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v => target.localPosition = Lerp.Snap(v, snapping), Vector3.zero, duration,
                (s, unused, x) =>
                {
                    if (x >= 1f) return s;
                    float f = Math.Max(0f, x) * shakes;
                    int i = Math.Min((int)f, shakes - 1);
                    Vector3 a = i == 0 ? Vector3.zero : offsets[i - 1];
                    Vector3 o = Lerp.V3(a, offsets[i], f - i);
                    return new Vector3(s.x + o.x, s.y + o.y, s.z + o.z);
                }).SetEase(Ease.Linear);
        }

        /// <summary>Jumps to endValue: moves there while making numJumps hops of jumpPower height.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            var move = Lerp.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v => target.localPosition = Lerp.Snap(v, snapping), endValue, duration,
                (s, e, x) =>
                {
                    Vector3 p = Lerp.V3(s, e, x);
                    float f = x * numJumps;
                    f -= (float)Math.Floor(f);
                    if (x >= 1f) f = 0f;
                    p.y += jumpPower * 4f * f * (1f - f);
                    return p;
                }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(move);
        }

        /// <summary>
        /// resolution and gizmoColor are ignored here, and CatmullRom segments are timed by their
        /// straight chord lengths, whereas in DOTween resolution sets how finely a curved path is
        /// sampled.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, pathMode);

        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, pathMode);

        static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3[] waypoints, float duration, PathType type, PathMode mode)
        {
            var t = Lerp.To<Vector3, Path, PathOptions>(target, g, s, new Path(type, waypoints), duration, (start, path, x) => path.Evaluate(x));
            t.plugOptions.mode = mode;
            t.onStartup = tw => tw.endValue.SetStart(tw.startValue);
            return t;
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => Lerp.F(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);

        /// <summary>Kills the running tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);
    }

    /// <summary>uGUI shortcuts.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Lerp.F(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Lerp.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Lerp.C(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Lerp.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Lerp.V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
            => Lerp.F(target, () => target.value, v => target.value = v, endValue, duration, snapping);

        public static Tweener DOMinSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
            => Lerp.V2(target, () => new Vector2(target.minWidth, target.minHeight), v => { target.minWidth = v.x; target.minHeight = v.y; }, endValue, duration, snapping);
    }

    /// <summary>SpriteRenderer shortcuts.</summary>
    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => Lerp.C(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Lerp.Fade(target, () => target.color, c => target.color = c, endValue, duration);
    }

    /// <summary>AudioSource shortcuts.</summary>
    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Lerp.F(target, () => target.volume, v => target.volume = v, endValue < 0f ? 0f : (endValue > 1f ? 1f : endValue), duration);
    }

    /// <summary>TextMesh Pro shortcuts.</summary>
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOCounter(this TMP_Text target, int fromValue, int endValue, float duration, bool addThousandsSeparator = true, CultureInfo culture = null)
        {
            CultureInfo ci = culture ?? CultureInfo.InvariantCulture;
            return Lerp.To<int, int, NoOptions>(target, () => fromValue, v => target.text = addThousandsSeparator ? v.ToString("N0", ci) : v.ToString(ci), endValue, duration,
                (a, b, p) => (int)Math.Round(a + (b - a) * (double)p));
        }

        /// <summary>Writes endValue in over the current text, character by character (rich-text tags count as none).</summary>
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            endValue = endValue ?? "";
            // scrambleChars is ignored and scrambleMode is only stored, so the places not yet
            // revealed keep the old text rather than showing scrambled characters as in DOTween.
            var t = Lerp.To<string, string, StringOptions>(target, () => target.text ?? "", v => target.text = v, endValue, duration,
                (s, e, p) => Reveal(s, e, p, richTextEnabled));
            t.plugOptions.richTextEnabled = richTextEnabled;
            t.plugOptions.scrambleMode = scrambleMode;
            return t;
        }

        static string Reveal(string start, string end, float p, bool rich)
        {
            if (p >= 1f) return end;
            var visible = new List<int>();   // indices in end where a visible character starts
            for (int i = 0; i < end.Length; i++)
            {
                if (rich && end[i] == '<')
                {
                    int close = end.IndexOf('>', i);
                    if (close > i) { i = close; continue; }
                }
                visible.Add(i);
            }
            int n = (int)Math.Round(visible.Count * Math.Max(0f, p));
            if (n <= 0) return start;
            int cut = n >= visible.Count ? end.Length : visible[n];
            string shown = end.Substring(0, cut);
            string plainStart = rich ? StripTags(start) : start;
            return plainStart.Length > n ? shown + plainStart.Substring(n) : shown;
        }

        static string StripTags(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<') { int c = s.IndexOf('>', i); if (c > i) { i = c; continue; } }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>The waypoints of a path tween; the start point is the target's value when the tween starts.</summary>
    public class Path
    {
        public PathType type;
        internal Vector3[] points;
        readonly Vector3[] waypoints;
        float[] lengths;
        float total;

        public Path(PathType type, Vector3[] waypoints)
        {
            this.type = type;
            this.waypoints = waypoints ?? new Vector3[0];
        }

        internal void SetStart(Vector3 start)
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            lengths = new float[points.Length - 1];
            total = 0f;
            for (int i = 0; i < lengths.Length; i++) { lengths[i] = Vector3.Distance(points[i], points[i + 1]); total += lengths[i]; }
        }

        /// <summary>The point at fraction x of the path's length (segments weighted by their straight length).</summary>
        internal Vector3 Evaluate(float x)
        {
            if (points == null || points.Length == 0) return Vector3.zero;
            if (points.Length == 1) return points[0];
            if (x >= 1f) return points[points.Length - 1];
            int seg = 0;
            float local;
            if (total <= 0f) { local = 1f; seg = lengths.Length - 1; }
            else
            {
                float dist = Math.Max(0f, x) * total;
                while (seg < lengths.Length - 1 && dist > lengths[seg]) { dist -= lengths[seg]; seg++; }
                local = lengths[seg] > 0f ? Math.Min(1f, dist / lengths[seg]) : 1f;
            }
            Vector3 p1 = points[seg], p2 = points[seg + 1];
            if (type != PathType.CatmullRom) return Lerp.V3(p1, p2, local);
            Vector3 p0 = seg > 0 ? points[seg - 1] : p1;
            Vector3 p3 = seg + 2 < points.Length ? points[seg + 2] : p2;
            return CatmullRom(p0, p1, p2, p3, local);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            float C(float a, float b, float c, float d) => 0.5f * (2f * b + (-a + c) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (-a + 3f * b - 3f * c + d) * t3);
            return new Vector3(C(p0.x, p1.x, p2.x, p3.x), C(p0.y, p1.y, p2.y, p3.y), C(p0.z, p1.z, p2.z, p3.z));
        }
    }
}
