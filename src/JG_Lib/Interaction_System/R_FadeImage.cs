/*
 * Tweens a UI image's color to targetColor with DOTween over dur seconds, then sets isDone after
 * waiting that same duration.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Interaction_System {
    public class R_FadeImage : Reaction {
        [SerializeField]
        private Color targetColor = Color.white;

        [SerializeField]
        private float dur = .5f;

        [SerializeField]
        private Ease ease = Ease.InOutSine;

        [SerializeField]
        private UnityEngine.UI.Image image;

        private void Reset() {
            waitEndType = WaitEndType.TillDone;
        }

        protected override IEnumerator Activate() {
            image.DOColor(targetColor, dur).SetEase(ease);

            // Completion is timed by the same duration, not by a tween callback.
            yield return new WaitForSeconds(dur);

            isDone = true;
        }

        protected override void SpecialInit() { }
    }
}
