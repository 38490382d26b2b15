/*
 * A reaction that holds units in AI_ReactionControlledState for a time set per unit and then
 * returns each one to the state it had before. Each unit runs its own RecoverStart coroutine,
 * while Activate waits for the longest of these times before marking itself done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WellaNor.Characters;
using JG_Lib.Characters;
using JG_Lib.Interaction_System;

namespace WellaNor.Interaction_System
{
	public class R_AIIdle : Reaction
	{
      [System.Serializable]
      public struct UnitToIdleTimePair
      {
         public UnitBody3D unit;

         [Tooltip("Less than zero so that we never return to the original state")]
         public float timeToRecoverState;


         public UnitToIdleTimePair(UnitBody3D unit, float idleTime) 
         {
            this.unit = unit;
            this.timeToRecoverState = idleTime;
         }
      }

      [SerializeField]
      List<UnitToIdleTimePair> idlers = new List<UnitToIdleTimePair>() {  new UnitToIdleTimePair( null, 0.5f) };
     
      

      private void Reset()
      {
         waitEndType = WaitEndType.Time;
      }


      protected override IEnumerator Activate()
		{
         foreach (var idler in idlers)
         {
            StartCoroutine(RecoverStart(idler));
         }

         yield return new WaitForSeconds(GetMax());
         isDone = true;
		}

      IEnumerator RecoverStart(UnitToIdleTimePair idler)
      {
         // With a negative time the unit is left alone entirely and its state is never changed.
         if(idler.timeToRecoverState < 0) 
            { yield break; }

         var originalState = idler.unit.GetCurrState();
         idler.unit.TransitionToState<AI_ReactionControlledState>();

         yield return new WaitForSeconds(idler.timeToRecoverState);
         idler.unit.TransitionToState(originalState, false, true);
      }



      protected override void SpecialInit() {}


      /// <summary>
      /// The search starts at -1, so an empty list gives -1. For example, the times 0.5, -1 and 2
      /// give 2.
      /// </summary>
      float GetMax()
      {
         var max = -1f;
         foreach(var idler in idlers)
         {
            if (max <= idler.timeToRecoverState)
            { max = idler.timeToRecoverState; }
         }

         return max;
      }
	}
}
