/*
 * Evaluates the inherited conditions, then runs Interact on the success or fail Interactable with
 * this reaction as its argument, and finishes when that coroutine ends.
 */
using System.Collections;
using UnityEngine;
namespace JG_Lib.Interaction_System
{
 

    public class R_ConditionalPlayInteractable : R_ConditionalReaction
    {
        [SerializeField] private Interactable successInteractable = null;
        [SerializeField] private Interactable failInteractable = null;

        protected override void Reset(){
            waitEndType = WaitEndType.TillDone;
            // base.Reset also sets TillDone, so calling it after the assignment leaves the result
            // unchanged.
            base.Reset();
        }

        protected override IEnumerator ConditionalReaction(bool condsState)
        {

            Interactable interactableToUse = condsState ? successInteractable : failInteractable;
            // If the chosen branch has no interactable, the reaction ends at once.
            if (!interactableToUse)
            {
                isDone = true;
                yield break;
            }

            yield return StartCoroutine(interactableToUse.Interact(this));
            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
