/*
 * Tweens this object's scale to a target size over a fixed duration with DOTween, optionally
 * starting whenever the object is enabled, and fires onDone when the tween finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility {
    public class ScaleTo : MonoBehaviour {
        [SerializeField] private float scaleUpDur = 0.5f;
        [SerializeField] private Vector3 targetScale = new Vector3(3, 1, 3);
        [SerializeField] private Ease ease = Ease.InOutSine;
        [SerializeField] private bool scaleOnEnable = true;
        public UnityEvent onDone;
        private void OnEnable() {
            if (scaleOnEnable)
                ApplyScale();
        }
        public void ApplyScale(Vector3 scale) {
            // onDone runs only when the tween completes; a tween that is killed before then skips
            // it.
            transform.DOScale(scale, scaleUpDur).SetEase(ease).OnComplete(() => {
                onDone.Invoke();
            });
        }
        public void ApplyScale() {
            ApplyScale(targetScale);
        }
    }
}
