/*
 * Issues a DoorCommand to a DoorSwitch as a reaction, and finishes only after the switch's
 * CommandDoor coroutine ends.
 */
using System.Collections;

namespace JG_Lib.Interaction_System
{
   
    using UnityEngine;

    public class R_CommandDoor : Reaction
    {
        public DoorSwitch doorToCommand;
        public DoorCommand doorCommand;
       

        public R_CommandDoor(){
            // TillDone makes the caller wait for isDone to be set.
            waitEndType = WaitEndType.TillDone;
        }

	    protected override IEnumerator Activate(){
            yield return StartCoroutine(doorToCommand.CommandDoor(doorCommand));
            isDone = true; 
        }
        protected override void SpecialInit() { }
    }
}
