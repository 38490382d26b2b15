/*
 * Sets an assigned SpriteRenderer's color to c and finishes in the same frame. Reset makes None
 * the default wait mode.
 */
using JG_Lib.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace JG_Lib.Interaction_System
{
    public class R_SRColor : Reaction
    {
        [SerializeField] Color c = Color.green;
        [SerializeField] SpriteRenderer sr;

        private void Reset()
        {
            waitEndType = WaitEndType.None;
        }

        protected override IEnumerator Activate()
        {
            // Without a renderer, nothing changes, but the reaction still completes.
            if (sr)
            {
                sr.color = c;
            }

            isDone = true;
            yield break;
        }

        protected override void SpecialInit()
        {
        }
    }
}
