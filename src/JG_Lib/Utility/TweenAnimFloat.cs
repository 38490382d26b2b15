/*
 * Tweens a float parameter of an Animator toward a target value with DOTween. TweenVar kills any
 * running tween and reads the parameter's current value as the start. It tweens a private 0-to-1
 * factor and, on each update, writes the interpolated value back to the Animator. It also raises
 * OnValUpdated with start, current and target. The duration comes from GetDur, either fixed or
 * from a speed.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace JG_Lib.Utility
{
    //tweening for the float values of an animator... 
    public class TweenAnimFloat : MonoBehaviour
    {
        [Header("Core")]
        [Tooltip("Name of the variable of the animator that we want to tween")]
        [SerializeField] string animVarToTween = "Progress";
        [SerializeField] Animator animator;

        [Header("Tween Data")]
        [SerializeField] Ease ease = Ease.InOutSine;
        [Tooltip("duration is not used, if the velocity is more than this value")]
        [SerializeField] float dur = 0.5f;
        [Tooltip("If the animation velocity is more than zero, then, we'll use it to animate the value, otherwise we use dur")]
        [SerializeField] float velocity = -1;
        [Tooltip("Whether or not we take the game's timescale into account")]
        [SerializeField] bool ignoreTimeScale = true;

        /// <summary>
        /// Holds the running tween so a new TweenVar call can stop it before starting another.
        /// </summary>
        Tween t;
        /// <summary>
        /// Raised on every tween update with the start value, the value just written and the
        /// target.
        /// </summary>
        public event TweenAnimVarDelegate OnValUpdated;

        public delegate void TweenAnimVarDelegate(float startVal, float currVal, float endVal);

        private void Reset()
        {
            animator = GetComponent<Animator>();
        }

        private void Awake()
        {
            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
        }


        public void TweenVar(float toTarget)
        {
            if (!animator)
                return;

            // Killing the old tween stops two tweens writing the same parameter. The new one
            // starts from wherever the old one left it.
            if (t != null && t.IsActive())
            {
                t.Kill();
                t = null;
            }

            float startVal = animator.GetFloat(animVarToTween);
            // This local shadows the dur field, which GetDur itself still reads.
            float dur = GetDur(toTarget, startVal);

            float lerper = 0;

            t = DOTween.To(
                () => { return lerper; },//get
                (f) => { lerper = f; },//set
                1,//tween val
                dur)
                .SetEase(ease)
                .SetUpdate(ignoreTimeScale)
                .OnUpdate(() =>
                {
                    // Example: start 0.2, target 1, factor 0.5 gives 0.6. The ease shapes the
                    // factor, not the values directly.
                    float result = Mathf.Lerp(startVal, toTarget, lerper);
                    animator.SetFloat(animVarToTween, result);
                    OnValUpdated?.Invoke(startVal, result, toTarget);
                });
        }

        /// <summary>
        /// With velocity above 0, the duration is distance divided by speed: from 0.2 to 1 at
        /// velocity 2 takes 0.4 seconds. Equal values then give 0. Otherwise the fixed dur is used.
        /// </summary>
        float GetDur(float targetVal, float currVal)
        {
            float result = dur;

            if (velocity > 0)
            {
                result = Mathf.Abs(targetVal - currVal) / velocity;
            }

            return result;
        }
    }
}
