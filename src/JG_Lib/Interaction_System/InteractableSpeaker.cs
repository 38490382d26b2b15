/*
 * Sends a named event through InteractableListener's static broadcast, skipping its configured
 * exclusions; the parameterless Speak uses the serialized default name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class InteractableSpeaker : MonoBehaviour
    {
        [SerializeField] private List<InteractableListener> exclusions = new();
        [SerializeField] private string defEventName = "";



        public void Speak()
        {
            Speak(defEventName);
        }

        public void Speak(string e)
        {
            // A null or empty name sends nothing.
            if(string.IsNullOrEmpty(e))
            {
                return;
            }
            
            InteractableListener.S_ListenEvent(e, exclusions);
        }
    }
}
