using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility {
    /// <summary>
    /// Pulses target's scale between its resting scale plus highest and plus lowest.
    /// </summary>
    public class SpringScale : SpringTween {
        protected override Vector3 GetCurrVal() {
            return target.localScale;
        }

        protected override Tween TweenTo(Vector3 to, float duration) {
            return target.DOScale(to, duration);
        }
    }
}
