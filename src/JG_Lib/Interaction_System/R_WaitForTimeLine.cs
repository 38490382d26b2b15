/*
 * Reaction that finishes once an assigned PlayableDirector stops playing, checking its state once
 * per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace JG_Lib.Interaction_System
{
    public class R_WaitForTimeLine : Reaction
    {
        [SerializeField] PlayableDirector timeLine;

        private void Reset()
        {
            waitEndType = WaitEndType.TillDone;
        }

        protected override IEnumerator Activate()
        {
            if (!timeLine)
            {
                isDone = true;
                yield break;
            }

            // If the director is not playing at activation, for example paused or stopped, the
            // loop is skipped and the reaction is done in the same frame.
            while (timeLine.state == PlayState.Playing)
            {
                yield return null;
            }

            isDone = true;
        }

        protected override void SpecialInit()
        {
        }
    }
}
