/*
 * Plays a squash-and-stretch animation on target with DOTween. Each offset in scalesSequence is
 * added to the scale captured at the start and tweened to in turn, then the original scale is
 * restored. Behavior is a coroutine, and isPlaying makes a second start during a run end
 * immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using JG_Lib.Utility;
namespace WellaNor.Utility
{
    public class P_SpringScale : UnitPlayable
    {
        #region Variables

        [SerializeField] private MinMaxRange dur = new(0f, 1f, 0.25f, 0.5f);
        [SerializeField] private Transform target;
        [SerializeField] private List<Vector3> scalesSequence = new() { Vector3.up * 0.5f, -Vector3.up * 0.5f };
        [SerializeField] private Ease ease = Ease.InOutSine;

        private Vector3 startScale;
        private bool isPlaying;

        #endregion Variables

        protected override void Reset()
        {
            base.Reset();

            // Defaults target to this object's own transform when the component is reset.
            target = transform;
        }

        public override IEnumerator Behavior()
        {
            if (isPlaying) yield break;
            isPlaying = true;

            startScale = target.localScale;
            var duration = 0f;

            foreach (var scale in scalesSequence)
            {
                // Offsets are relative to the captured start scale. With a start of (1,1,1), the
                // default sequence goes to (1,1.5,1), then (1,0.5,1), then back.
                var s = scale + startScale;
                duration = dur.GetValue();

                target.DOScale(s, duration).SetEase(ease);
                // The wait equals the tween length, so each tween ends before the next starts;
                // WaitForSeconds uses scaled time.
                yield return new WaitForSeconds(duration);
            }

            duration = dur.GetValue();
            target.DOScale(startScale, duration).SetEase(ease);
            yield return new WaitForSeconds(duration);

            isPlaying = false;
        }
    }
}
