/*
 * Maps event names to UnityEvents. TryRecieve normalizes the incoming name and every entry name
 * with GetFormalizedName and invokes each entry whose name matches. Duplicate names therefore all
 * fire, in list order.
 */
using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Timelines
{
    public class TimeLineEventsReciever : MonoBehaviour
    {
        [Serializable]
        public class EventToFunc
        {
            public UnityEvent e;
            public string eName = "";
        }

        public List<EventToFunc> calls = new List<EventToFunc>();
        public void TryRecieve(string s)
        {
            // The incoming name is normalized once. Entry names are normalized again on every
            // call.
            string messageToCheck = s.GetFormalizedName();

            foreach (var eventToFunc in calls)
            {
                string eventName = eventToFunc.eName.GetFormalizedName();

                // if we got a message with the same name as a call, then make the call
                if (messageToCheck == eventName)
                {
                    // Entries with no UnityEvent assigned are skipped rather than throwing.
                    eventToFunc.e?.Invoke();
                }
            }
        }
    }
}
