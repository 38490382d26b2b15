// Stand-in for DOTween's Ease enum and its curves: Linear, the In/Out/InOut Sine, Quad and Cubic
// families, the Back family (overshoot 1.70158), and the Flash family, which swings between start
// and end a few times before it settles at the end. Unset means the default ease (OutQuad).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InBack, OutBack, InOutBack,
        Flash, InFlash, OutFlash, InOutFlash
    }

    internal static class EaseCurves
    {
        const float Overshoot = 1.70158f;
        const int FlashHalfSwings = 3; // start -> end -> start -> end

        /// <summary>Maps a position in [0,1] through the ease; 0 gives 0 and 1 gives 1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Unset: return Evaluate(DOTween.DefaultEase, t);
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InBack: return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: return 1f + (Overshoot + 1f) * Pow(t - 1f, 3) + Overshoot * Pow(t - 1f, 2);
                case Ease.InOutBack:
                {
                    float s = Overshoot * 1.525f;
                    return t < 0.5f
                        ? Pow(2f * t, 2) * ((s + 1f) * 2f * t - s) / 2f
                        : (Pow(2f * t - 2f, 2) * ((s + 1f) * (t * 2f - 2f) + s) + 2f) / 2f;
                }
                case Ease.Flash: return Flash(t, Ease.Linear);
                case Ease.InFlash: return Flash(t, Ease.InSine);
                case Ease.OutFlash: return Flash(t, Ease.OutSine);
                case Ease.InOutFlash: return Flash(t, Ease.InOutSine);
                default: return t;
            }
        }

        static float Pow(float x, int n) { float r = 1f; for (int i = 0; i < n; i++) r *= x; return r; }

        // An odd number of half swings, each shaped by the inner ease, so the value ends at 1.
        static float Flash(float t, Ease inner)
        {
            float u = t * FlashHalfSwings;
            int i = (int)Math.Floor(u);
            float local = Evaluate(inner, u - i);
            return i % 2 == 0 ? local : 1f - local;
        }
    }
}
