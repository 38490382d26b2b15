/*
 * Cross-fades an Animator into a named state and finishes once that state is no longer current on
 * layer 0.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_PlayAnimState : Reaction
    {
        [Header("PlayAnimState Settings")]
        [SerializeField] private string animState = "";
        [SerializeField] private float fadeDur = 0.1f;
        [SerializeField] private bool useFixedTime = false;
        [SerializeField] private Animator animator = null;

        protected  override  IEnumerator Activate()
        {

            if (!animator || string.IsNullOrEmpty(animState)) {
                isDone = true;
                yield break;
            }

            if (useFixedTime)
            {
                // In fixed time fadeDur is read as seconds, while CrossFade reads it as a fraction
                // of the state's length.
                animator.CrossFadeInFixedTime(animState, fadeDur);
            }
            else
            {
                animator.CrossFade(animState, fadeDur);  
            }
          

            yield return null;
            // After one frame and fadeDur scaled seconds, the loop waits for layer 0 to leave the
            // state. A state that never exits keeps the reaction running.
            yield return new WaitForSeconds(fadeDur);

            while (animator.GetCurrentAnimatorStateInfo(0).IsName(animState)) {
                yield return null;
            }


            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
