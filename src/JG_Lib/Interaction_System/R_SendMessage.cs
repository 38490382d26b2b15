/*
 * Waits one frame, then calls SendMessage with the same method name and options on each listed
 * object in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Interaction_System
{
    public class R_SendMessage : Reaction
    {
        [SerializeField] private List<GameObject> objs = new List<GameObject>();
        [SerializeField] private string messageToSend = "";
        /// <summary>
        /// RequireReceiver, the default, makes Unity log an error for an object that has no
        /// matching method.
        /// </summary>
        [SerializeField] private SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;

        protected  override IEnumerator Activate()
        {
            yield return null;

            foreach (GameObject obj in objs) {
                obj.SendMessage(messageToSend, messageOptions);
            }

            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
