/*
 * A reaction that broadcasts a named event to every enabled InteractableListener outside its
 * exclusion list, then marks itself done straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_SpeakToInteractables : Reaction
    {
        [SerializeField] private string eToSend = "";
        [SerializeField, Tooltip("Listeners that will not recieve the event")] private List<InteractableListener> exclusions = new();

        private void Reset()
        {
            waitEndType = WaitEndType.None;
        }

        protected override IEnumerator Activate()
        {
            InteractableListener.S_ListenEvent(eToSend, exclusions);
            // isDone is set before yield break, so Activate finishes on its first step.
            isDone = true;
            yield break;
        }

        protected override void SpecialInit()
        {
        }
    }
}
