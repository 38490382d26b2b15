/*
 * A reaction that switches each listed unit to the type of the assigned state, either at once or
 * after a delay. With a positive delay, the reaction waits for that same time before marking
 * itself done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WellaNor.Characters;
using JG_Lib.Characters;
using JG_Lib.Interaction_System;

namespace WellaNor.Interaction_System
{
	public class R_ChangeCharaState : Reaction
	{
      [SerializeField]
      UnitBody3D[] controllers = new UnitBody3D[1];

      [SerializeField]
      UnitState3D state;
      [SerializeField]
      float transitionDelay = -1f;

		protected override IEnumerator Activate()
		{
         foreach (var controller in controllers)
         {
            // A delay of zero, or the default of -1, means the transition happens at once.
            if (transitionDelay > 0)
            {
               controller.DelayedTransitionTo(transitionDelay, state.GetType(), true);
            }
            else
            {
               controller.TransitionToState(state.GetType(), true);
            }
         }

         if(transitionDelay > 0 ) { yield return new WaitForSeconds(transitionDelay); }
         isDone = true;
		}



      protected override void SpecialInit() {}
	}
}
