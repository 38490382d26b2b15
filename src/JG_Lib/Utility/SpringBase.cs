/*
 * Drives an endless up-down loop: GoUp passes GoDown to the subclass's up behavior as its
 * completion callback, and GoDown passes GoUp back, so each finished move starts the next one.
 * Enabling the component starts the loop, and disabling it kills target's tweens and stops
 * coroutines. ArrowFacingSpeed is separate and maps a distance to a speed through a curve.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace JG_Lib.Utility {
    public abstract class SpringBase : MonoBehaviour {
        [SerializeField] protected UnityEngine.Transform target;
        [SerializeField] protected Vector3 highest = new Vector3(0, 0.1f, 0);
        [SerializeField] protected Vector3 lowest = new Vector3(0, -0.1f, 0);
        [SerializeField] protected MinMaxRange dur = new MinMaxRange(0, 1, 0.75f, 1);
        [SerializeField] protected Ease ease = Ease.InOutFlash;
        [Header("Read Only")]
        [SerializeField] protected Vector3 initialVal = Vector3.zero;
        [SerializeField] protected bool isRising;

        protected abstract Vector3 GetCurrVal();
        protected abstract void GoUpBehavior(Action onCompleted);
        protected abstract void GoDownBehavior(Action onCompleted);

        private void Reset() {
            target = this.transform;
        }

        private void Awake() {
            // Awake runs before the first OnEnable, so this records the value before any move has
            // started.
            initialVal = GetCurrVal();
        }

        private void OnDisable() {
            target.DOKill();
            StopAllCoroutines();
        }

        private void OnEnable() {
            StartSpring();
        }

        public virtual void StartSpring() {
            GoUp();
        }

        public virtual void StopSpring() {
            target.DOKill();
            StopAllCoroutines();
        }

        public virtual void GoUp() {
            isRising = true;
            GoUpBehavior(GoDown);
        }

        public virtual void GoDown() {
            isRising = false;
            GoDownBehavior(GoUp);
        }

        protected virtual bool CanCompleteBehavior() {
            return gameObject.activeInHierarchy && enabled;
        }
    }

    [System.Serializable]
    public class ArrowFacingSpeed
    {
        [SerializeField] private bool useMaxSpeed = true;
        [Tooltip("negative for instant")]
        [SerializeField] private float minSpeed = 60;
        [Tooltip("negative for instant")]
        [SerializeField] private float maxSpeed = 800;
        [SerializeField] private float dist= 2;
        [SerializeField] private AnimationCurve speedCurve = new AnimationCurve(new Keyframe(0,1), new Keyframe(0.8f, 1), new Keyframe(1,0));
        [Header("Read Only")]
        [SerializeField] private float lastRecievedPercent;

        public float GetSpeed(float currDist)
        {
            // When useMaxSpeed is set, the distance and the curve are ignored and
            // lastRecievedPercent keeps its old value.
            if(useMaxSpeed)
                return maxSpeed;
            float t = currDist / dist;
            t = Mathf.Clamp01(t);
            lastRecievedPercent = t;
            // With the defaults, currDist 1 gives t 0.5, the curve gives 1, and the speed is 800;
            // currDist 2 or more gives t 1, the curve gives 0, and the speed is 60.
            float percent = speedCurve.Evaluate(t);
            return Mathf.Lerp(minSpeed, maxSpeed, percent);
        }
    }
}
