/*
 * Switches an Animator's update mode to newMode when activated, then finishes at once.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_UpdateAnimatorMode : Reaction
    {
        [SerializeField] Animator animator;
        [SerializeField] AnimatorUpdateMode newMode;

        protected override IEnumerator Activate()
        {
            animator.updateMode = newMode;
            isDone = true;
            yield break;
        }

        protected override void SpecialInit()
        {
        }
    }
}
