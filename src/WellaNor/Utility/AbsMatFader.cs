using System;
using System.Collections;
using UnityEngine;

namespace WellaNor.Utility
{
    /// <summary>
    /// A way of fading a material's alpha, held in a field of the object that fades: that object
    /// runs Fade as its coroutine, or calls InstFade for a cut.
    /// </summary>
    [Serializable]
    public abstract class AbsMatFader
    {
        /// <summary>
        /// Fades m's alpha to target over fadeTime seconds, then calls onDoneFading.
        /// </summary>
        public IEnumerator Fade(float target, float fadeTime, Material m, Action onDoneFading = null)
        {
            return DoFade(onDoneFading, target, fadeTime, m);
        }

        protected abstract IEnumerator DoFade(Action onDoneFading, float target, float fadeTime, Material m);

        /// <summary>
        /// Sets m's alpha to target at once.
        /// </summary>
        public abstract void InstFade(float target, Material m);
    }
}
