/*
 * Drives one alpha value for a list of renderers: FadeIn and FadeOut tween it to 1 or 0 over
 * fadeDur seconds with DOTween, InstFadeOut sets 0 at once, and each fires its matching callback
 * afterwards.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// Fades the alpha of its renderers' materials when another component tells it to, and
    /// passes each fade on to its listeners (such as TransperableToonHelper) through the On*
    /// callbacks.
    /// </summary>
    public class ExtTransperable : MonoBehaviour, ITransperable
    {
        [SerializeField] private List<Renderer> rends = new List<Renderer>();
        [SerializeField] private float fadeDur = 0.5f;

        /// <summary>
        /// The tween's getter reads this value, so a fade always starts from wherever the last one
        /// left it.
        /// </summary>
        private float alpha = 1;

        public Action<float> OnFadeIn { get; set; }
        public Action<float> OnFadeOut { get; set; }
        public Action OnInstFadeIn { get; set; }
        public Action OnInstFadeOut { get; set; }

        public List<Renderer> GetRends => rends;

        public void FadeIn()
        {
            Fade(1, fadeDur);
            OnFadeIn?.Invoke(fadeDur);
        }

        public void FadeOut()
        {
            Fade(0, fadeDur);
            OnFadeOut?.Invoke(fadeDur);
        }

        public void InstFadeOut()
        {
            Fade(0, 0);
            OnInstFadeOut?.Invoke();
        }

        private void Fade(float to, float dur)
        {
            // A duration of zero or less skips the tween and applies the value within the same
            // call.
            if (dur <= 0) SetAlpha(to);
            else DOTween.To(() => alpha, SetAlpha, to, dur);
        }

        private void SetAlpha(float a)
        {
            alpha = a;
            // Each material of every renderer gets the same alpha, and its RGB is kept.
            foreach (var r in rends)
            {
                foreach (var m in r.materials)
                {
                    Color c = m.color;
                    c.a = a;
                    m.color = c;
                }
            }
        }
    }
}
