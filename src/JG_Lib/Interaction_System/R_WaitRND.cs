/*
 * Waits for a random delay drawn from w, then marks itself done.
 */
using JG_Lib.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_WaitRND : Reaction
    {
        [SerializeField] MinMaxRange w = new MinMaxRange(0, 2, 1.5f, 2);

        protected override IEnumerator Activate()
        {
            // A new value is drawn on every activation, so repeated runs can wait different
            // lengths of time.
            yield return new WaitForSeconds(w.GetValue());
            isDone = true;
        }

        protected override void SpecialInit()
        {
        }
    }
}
