/*
 * Forwards an interaction to another Interactable and waits until that interaction's coroutine
 * finishes.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{

    public class IntermediateInteractable : Interactivity
    {
        [SerializeField]
        Interactable interactableToPlay;
        public override IEnumerator Interact(MonoBehaviour caller)
        {
            // With no caller, this component becomes the coroutine host and the worker passed on.
            if (caller == null)
                caller = this;
            yield return caller.StartCoroutine(interactableToPlay.Interact(caller));
        }
        public void SetInteractable(Interactable interactable)
        {
            interactableToPlay = interactable;
        }
    }
}
