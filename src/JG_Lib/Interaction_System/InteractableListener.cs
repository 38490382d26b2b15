/*
 * Maps event names to UnityEvents and keeps a static registry of enabled listeners, so one static
 * call can broadcast a name to all of them except an excluded set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


namespace JG_Lib.Interaction_System
{
    public class InteractableListener : MonoBehaviour
    {
        public List<EventNameToUEvent> events = new();

        [Serializable]
        public struct EventNameToUEvent
        {
            public string e;
            public UnityEvent u;
        }

        /// <summary>
        /// Shared by all instances: entries join in OnEnable and leave in OnDisable, so disabled
        /// listeners receive nothing.
        /// </summary>
        private static List<InteractableListener> listeners = new();

        private void OnEnable()
        {
            listeners.Add(this);
        }
        private void OnDisable()
        {
            listeners.Remove(this);
        }


        public void ListenToEvent(string eventName)
        {
            if(string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // Only the first entry whose name matches exactly, including case, fires; later
            // duplicates are skipped by the break.
            foreach (var item in events)
            {
                if(item.e == eventName)
                {
                    item.u?.Invoke();
                    break;
                }
            }
        }

        public static void S_ListenEvent(string eventName, List<InteractableListener> exclusions)
        {
            foreach (var listener in listeners)
            {
                if(exclusions.Contains(listener))
                {
                    continue;
                }

                listener.ListenToEvent(eventName);
            }
        }
    }
}
