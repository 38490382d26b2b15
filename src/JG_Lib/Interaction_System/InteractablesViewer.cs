/*
 * Keeps a live list of interactables that have started but not yet finished, by subscribing to
 * Interactable's static start and finish events while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class InteractablesViewer : MonoBehaviour
    {
        public List<Interactable> runningInteractables = new();

        private void OnEnable()
        {
            Interactable.E_S_BeforeInteractableStarted+= OnInteractableStarted;
            Interactable.E_S_OnInteractableFinished += OnInteractableFinished;
        }
        private void OnDisable()
        {
            // Unsubscribing on disable stops the static events from calling into a disabled or
            // destroyed viewer.
            Interactable.E_S_BeforeInteractableStarted-= OnInteractableStarted;
            Interactable.E_S_OnInteractableFinished -= OnInteractableFinished;
        }

        void OnInteractableStarted(Interactable i)
        {
            runningInteractables.Add(i);
        }
        void OnInteractableFinished(Interactable i)
        {
            runningInteractables.Remove(i);
        }
    }
}
