/*
 * On each entry to the state, writes a random index into an integer animator parameter so
 * transitions can branch on it.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_AnimPlayRand : StateMachineBehaviour
    {
        [SerializeField] private string animKey = "RandAnim";
        [SerializeField] private int animsCount = 2;


        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Integer Random.Range excludes the maximum, so with animsCount 2 the value is 0 or 1.
            int selectedAnimId = Random.Range(0, animsCount);
            animator.SetInteger(animKey, selectedAnimId);
        }

    }
}
