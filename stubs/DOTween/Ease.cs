// Replacement for DOTween: the ease, loop and rotate-mode enums and the ease curves (Robert
// Penner's equations on normalized time), evaluated by the tweens each frame.
using System;

namespace DG.Tweening
{
    /// <summary>Ease types, in DOTween's order so serialized values keep their meaning. Unset means the default (OutQuad).</summary>
    public enum Ease
    {
        /// <summary>
        /// DOTween's Flash, InFlash, OutFlash and InOutFlash eases are missing from this stub.
        /// </summary>
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>Fast: each Euler axis turns the shortest way to the end angle.</summary>
    public enum RotateMode { Fast }

    public delegate void TweenCallback();

    static class EaseCurves
    {
        /// <summary>
        /// Evaluate takes no overshoot or period, so the Back and Elastic curves always use these
        /// fixed values. In DOTween, SetEase can change them per tween.
        /// </summary>
        const float Back = 1.70158f;
        const float PI = (float)Math.PI;

        /// <summary>The eased fraction of the change at normalized time t (0..1).</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * PI / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                                    : ((float)Math.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1f) / 2f;
                // Elastic: amplitude 1, period 0.3 of the duration.
                case Ease.InElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    double c5 = 2 * Math.PI / 4.5;
                    return t < 0.5f ? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f
                                    : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f + 1f;
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: { float u = t - 1f; return 1f + (Back + 1f) * u * u * u + Back * u * u; }
                case Ease.InOutBack:
                    {
                        float c2 = Back * 1.525f;
                        return t < 0.5f ? (2f * t) * (2f * t) * ((c2 + 1f) * 2f * t - c2) / 2f
                                        : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
                    }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return Out(t, 2); // OutQuad, also DOTween's default for Unset
            }
        }

        static float In(float t, int n) { return (float)Math.Pow(t, n); }
        static float Out(float t, int n) { return 1f - (float)Math.Pow(1f - t, n); }
        static float InOut(float t, int n) { return t < 0.5f ? (float)Math.Pow(2, n - 1) * (float)Math.Pow(t, n) : 1f - (float)Math.Pow(-2f * t + 2f, n) / 2f; }

        static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
