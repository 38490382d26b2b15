/*
 * Waits waitTime seconds of scaled game time before marking itself done. Reset defaults its wait
 * mode to TillDone.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_Wait : Reaction
    {
        [SerializeField] float waitTime = 0.1f;

        private void Reset()
        {
            waitEndType = WaitEndType.TillDone;
        }

        protected override IEnumerator Activate()
        {
            yield return new WaitForSeconds(waitTime);
            isDone = true;
        }

        protected override void SpecialInit()
        {
        }
    }
}
