// Stand-in for DOTween's Ease enum and ease curves (not DOTween's code): the usual Penner curves.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero
    }

    internal static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        /// <summary>Progress (0 at start, 1 at end; Back/Elastic overshoot) at time t of d.</summary>
        internal static float Evaluate(Ease ease, float t, float d, float overshoot, float period)
        {
            if (d <= 0f || t >= d) return 1f;
            if (t <= 0f) return 0f;
            float x = t / d;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1f - (float)Math.Cos(x * PiOver2);
                case Ease.OutSine: return (float)Math.Sin(x * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * x) - 1f);
                case Ease.InQuad: return x * x;
                // Unset is fixed to OutQuad here, whereas DOTween treats Unset as its configured
                // default ease, which is OutQuad only until that default is changed.
                case Ease.Unset:
                case Ease.OutQuad: return -x * (x - 2f);
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : -1f + (4f - 2f * x) * x;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: { float p = x - 1f; return p * p * p + 1f; }
                case Ease.InOutCubic: return x < 0.5f ? 4f * x * x * x : (x - 1f) * (2f * x - 2f) * (2f * x - 2f) + 1f;
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: { float p = x - 1f; return 1f - p * p * p * p; }
                case Ease.InOutQuart: { if (x < 0.5f) return 8f * x * x * x * x; float p = x - 1f; return 1f - 8f * p * p * p * p; }
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutQuint: { float p = x - 1f; return 1f + p * p * p * p * p; }
                case Ease.InOutQuint: { if (x < 0.5f) return 16f * x * x * x * x * x; float p = x - 1f; return 1f + 16f * p * p * p * p * p; }
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (x - 1));
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * x);
                case Ease.InOutExpo: return x < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * x - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * x + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - x * x);
                case Ease.OutCirc: { float p = x - 1f; return (float)Math.Sqrt(1 - p * p); }
                case Ease.InOutCirc: return x < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * x * x)) : 0.5f * ((float)Math.Sqrt(1 - (2 * x - 2) * (2 * x - 2)) + 1f);
                case Ease.InBack: return x * x * ((overshoot + 1f) * x - overshoot);
                case Ease.OutBack: { float p = x - 1f; return p * p * ((overshoot + 1f) * p + overshoot) + 1f; }
                case Ease.InOutBack:
                {
                    float s = overshoot * 1.525f;
                    if (x < 0.5f) { float p = 2f * x; return 0.5f * p * p * ((s + 1f) * p - s); }
                    float q = 2f * x - 2f; return 0.5f * (q * q * ((s + 1f) * q + s) + 2f);
                }
                case Ease.InElastic: return 1f - OutElastic(1f - x, overshoot, period);
                case Ease.OutElastic: return OutElastic(x, overshoot, period);
                case Ease.InOutElastic: return x < 0.5f ? 0.5f * (1f - OutElastic(1f - 2f * x, overshoot, period)) : 0.5f * OutElastic(2f * x - 1f, overshoot, period) + 0.5f;
                case Ease.InBounce: return 1f - OutBounce(1f - x);
                case Ease.OutBounce: return OutBounce(x);
                case Ease.InOutBounce: return x < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * x)) : 0.5f * OutBounce(2f * x - 1f) + 0.5f;
                // All four Flash eases share one curve here and ignore period, whereas in DOTween
                // they differ from one another and period shapes how the flashes ease.
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return Flash(x, overshoot);
                case Ease.INTERNAL_Zero: return 1f;
                default: return x;
            }
        }

        static float OutElastic(float x, float amplitude, float period)
        {
            if (x <= 0f) return 0f;
            if (x >= 1f) return 1f;
            if (period <= 0f) period = 0.3f;
            float s;
            if (amplitude < 1f) { amplitude = 1f; s = period / 4f; }
            else s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            return amplitude * (float)Math.Pow(2, -10 * x) * (float)Math.Sin((x - s) * TwoPi / period) + 1f;
        }

        static float OutBounce(float x)
        {
            if (x < 1f / 2.75f) return 7.5625f * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return 7.5625f * x * x + 0.984375f;
        }

        /// <summary>Flashes back and forth between start and end; the overshoot is the number of flashes.</summary>
        static float Flash(float x, float flashes)
        {
            int n = Math.Max(1, (int)Math.Ceiling(flashes));
            float p = x * n;
            float f = p - (float)Math.Floor(p);
            return ((int)p % 2 == 0) ? f : 1f - f;
        }
    }
}
