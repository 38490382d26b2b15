/*
 * Reaction that switches a DualStateAnimator in or out and then marks itself done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib.Interaction_System
{

    public class R_DualStateAnimatorControl : Reaction
    {
        [SerializeField]
        DualStateAnimator.State command;
        [SerializeField]
        DualStateAnimator animator;
        private void Reset()
        {
            // Editor defaults: the reaction waits by time, for half a second.
            waitEndType = WaitEndType.Time;
            reactionDuration = 0.5f;
        }
        protected override IEnumerator Activate()
        {
            yield return null;
            // Only the In command passes true; any other command passes false.
            animator.SetEffectTo(command == DualStateAnimator.State.In);
            yield return null;
            isDone = true;
        }

        protected override void SpecialInit()
        {

        }
    }
}
