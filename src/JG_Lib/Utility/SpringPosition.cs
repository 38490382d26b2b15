using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility {
    /// <summary>
    /// Bobs target's local position between its resting place plus highest and plus lowest.
    /// </summary>
    public class SpringPosition : SpringTween {
        protected override Vector3 GetCurrVal() {
            return target.localPosition;
        }

        protected override Tween TweenTo(Vector3 to, float duration) {
            return target.DOLocalMove(to, duration);
        }
    }
}
