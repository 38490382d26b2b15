/*
 * Evaluates the inherited conditions, then plays either the success or the fail ReactionCollection
 * and waits for it to end. The chosen collection is kept in activeCol so that a skip during the
 * reaction can be passed on to it. The field is cleared once the reaction is done. If the chosen
 * branch has no collection, the reaction finishes at once.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System {

    public class R_ConditionalPlayCollection : R_ConditionalReaction
    {
        [SerializeField] private ReactionCollection successCollection = null;
        [SerializeField] private ReactionCollection failCollection = null;

        private ReactionCollection activeCol = null;

        protected override  void Reset()
        {
            base.Reset();
            waitEndType = Reaction.WaitEndType.TillDone;
        }
        protected override void OnSkipInMiddleOfReaction() {
            if (activeCol)
            {
                activeCol.SkipCollection();
            }
        }

        protected override void OnReactionDone() {
            activeCol = null;
        }

        protected  override IEnumerator ConditionalReaction(bool condsState)
        {
            ReactionCollection collectionToRun = condsState ? successCollection : failCollection;
            activeCol = collectionToRun;
            if (!collectionToRun)
            {
                isDone = true;
                yield break;
            }

            bool isWaiting = true;
            // The callback clears the flag when the collection finishes, and the loop below checks
            // it once per frame.
            collectionToRun.PlayCollection(() => isWaiting = false);
            while (isWaiting)
                yield return null;

            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
