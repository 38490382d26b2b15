/*
 * Relays animation events from this object to another transform through SendMessage. It sends
 * either a plain method name or the event's object, int and float values packed in a list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_AnimMessagesDelegator : MonoBehaviour
    {
        [SerializeField] private Transform target;

        public Transform GetTarget => target;

        public void A_DelegateAnimEventAsFunc(AnimationEvent msg)
        {
            // Events with no method name are dropped.
            if (string.IsNullOrEmpty(msg.stringParameter))
            {
                return;
            }

            var parms = new List<object>()
            {
                msg.objectReferenceParameter,
                msg.intParameter,
                msg.floatParameter,
            };
            // The receiver gets one argument, the list in the order object, int, float, so its
            // method must take a single parameter.
            GetTarget.SendMessage(msg.stringParameter,
                parms);

        }
        
        public void A_DelegateAnimMessage(string msgName)
        {
            GetTarget.SendMessage(msgName);
        }
    }
}
