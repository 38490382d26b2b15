/*
 * Plays another ReactionCollection as a single reaction: it waits for that collection's
 * BeginReacting coroutine and passes skips through to it.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System
{

    public class R_PlayReactionCollection : Reaction
    {
        [SerializeField] private ReactionCollection reactionCollectionToPlay = null;

        private void Reset() {
            waitEndType = WaitEndType.TillDone;
        }

        protected override void OnSkipInMiddleOfReaction() {
            reactionCollectionToPlay.SkipCollection();
        }

        protected  override IEnumerator Activate() {
            // The coroutine runs on this component, and yielding its handle waits for it to end
            // before isDone is set.
            Coroutine cRect = StartCoroutine(reactionCollectionToPlay.BeginReacting(this));
            yield return cRect;
            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
