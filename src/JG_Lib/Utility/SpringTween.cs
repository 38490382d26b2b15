using System;
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility {
    /// <summary>
    /// A spring that tweens one value of target: up to its resting value plus highest, down to
    /// plus lowest, each leg lasting dur.GetValue() seconds and handing on to the next only while
    /// the spring is active and enabled.
    /// </summary>
    public abstract class SpringTween : SpringBase {
        protected abstract Tween TweenTo(Vector3 to, float duration);

        protected override void GoUpBehavior(Action onCompleted) {
            Leg(initialVal + highest, onCompleted);
        }

        protected override void GoDownBehavior(Action onCompleted) {
            Leg(initialVal + lowest, onCompleted);
        }

        void Leg(Vector3 to, Action onCompleted) {
            TweenTo(to, dur.GetValue()).SetEase(ease).OnComplete(() => {
                if (CanCompleteBehavior()) onCompleted();
            });
        }
    }
}
