/*
 * A Reaction that finishes once RecieveMessage is handed a string equal to messageToWaitFor; an
 * empty messageToWaitFor finishes it after a single yield.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Interaction_System;

namespace JG_Lib.Utility{
    public class R_WaitForMessage : Reaction{
        [Tooltip("If true, we will wait for the message even though, this reaction has not started yet")]
        public bool waitPrematurely = true;
        public string messageToWaitFor = "";
        private bool gotMessage;
        private void Reset() {
            waitEndType = WaitEndType.TillDone;
        }
        private void Start() {
            gotMessage = false;
        }
        protected override IEnumerator Activate(){
            if(string.IsNullOrEmpty(messageToWaitFor)){
                isDone = true;
                yield return 0;
                yield break;
            }

            // gotMessage can already be true from a message sent before activation unless
            // SpecialInit cleared it; it is reset after use, so a later run waits for a new
            // message.
            yield return new WaitUntil(()=>{
                return gotMessage;
            });
            gotMessage = false;
            isDone = true;
        }
        protected override void SpecialInit(){
            if(waitPrematurely == false){
                gotMessage = false;
            }
        }
        public void RecieveMessage(string m){
            if(m == messageToWaitFor){
                gotMessage = true;
            }
        }
    }
}
