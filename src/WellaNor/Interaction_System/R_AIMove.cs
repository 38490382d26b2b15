/*
 * A reaction that sends units to target transforms, either one after another or all at once, then
 * puts each unit into a configured state or back into the state it had before. oldStates records
 * each unit's state before the switch to AI_ReactionControlledState, and RecoverState reads it
 * once that unit has stopped. In Sequence mode, Activate waits for each unit to arrive and, if
 * asked, to turn to the target's rotation. In Paralell mode, every unit is started first, and a
 * loop that checks once per frame then finishes each unit as it stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WellaNor.Characters;
using JG_Lib.Characters;
using JG_Lib;
using JG_Lib.Interaction_System;
namespace WellaNor.Interaction_System
{
	public class R_AIMove : Reaction
	{
      [System.Serializable]
      public class UnitToPosPair
      {
         public UnitBody controller;

         public Transform moveTarget;


         public Mover.MoveType moveType;

         [Tooltip("Leave Empty, to recover the old state")]
         public UnitState3D stateOnDoneMoving;

         public bool faceFwdAfterMove = false;


         Mover m_mover;
         /// <summary>
         /// The Mover is looked up on the controller on first use and cached; the lookup runs again
         /// for as long as none is found.
         /// </summary>
         public Mover mover
         {
            get
            {
               if(m_mover == false) { m_mover = controller.GetComponent<Mover>(); }
               return m_mover;
            }
         }


         public float turnSpeed = 400;
      }

      [SerializeField] List<UnitToPosPair> movementData = new List<UnitToPosPair>();

      enum MoveCommand { Paralell, Sequence }
      [SerializeField] MoveCommand moveCommand = MoveCommand.Sequence;


      Dictionary<UnitBody, string> oldStates = new Dictionary<UnitBody, string>();


      private void Reset()
      {
         waitEndType = WaitEndType.Time;
      }


      protected override IEnumerator Activate()
		{
         // This is cleared on each activation so that states saved in an earlier run are not
         // reused.
         oldStates.Clear();

         yield return 0;
         yield return 0;

         for (int p = 0; p < movementData.Count; p++)
         {
            var data = movementData[p];

            //check not to send nonMovingUnits
            var controller = data.controller;
            var mover = controller.GetComponent<Mover>();
            // Units without a Mover are skipped and get no saved state; in Paralell mode they are
            // dropped from the checking list on its first pass.
            if (mover != false)
            {
               //save the control and set it to the new nonController
               oldStates[data.controller] = data.controller.GetCurrState();
               var target = data.moveTarget;
               mover.MoveTo(target, data.moveType);

               data.controller.TransitionToState<AI_ReactionControlledState>(true);


               if (moveCommand == MoveCommand.Sequence)
               {
                  while (mover != false && mover.isMoving) 
                  {
                     // MoveTo is issued again every frame while the unit moves, so the unit keeps
                     // following a target transform that moves.
                     mover.MoveTo(target, data.moveType);
                     yield return 0;
                  }


                  if (data.faceFwdAfterMove == true)
                  {
                     while (mover.CanTurnTo(data.moveTarget.rotation) == true)
                     {
                        mover.TurnTo(data.moveTarget.rotation);
                        yield return 0;
                     }
                  }

                  RecoverState(data);
               }
            }
         }


         if (moveCommand == MoveCommand.Paralell)
         {
            var actMoving = true;
            var parallelDatas = movementData.DuplicateList();
            var cleanedDatas = new List<UnitToPosPair>();


            do
            {
               yield return 0;

               actMoving = false;
               foreach (var data in parallelDatas)
               {
                  if (data.mover == false) { cleanedDatas.Add(data); continue; }
                  var isMoving = data.mover.isMoving;
                  // A unit stays active while it moves or, when it must face forward, while it can
                  // still turn; it starts turning only after it stops moving.
                  var strafeFaceMoveTarget = data.faceFwdAfterMove && data.mover.CanTurnTo(data.moveTarget.rotation);

                  if (isMoving || strafeFaceMoveTarget)
                  {
                     actMoving = true;
                     if(isMoving == false && strafeFaceMoveTarget)
                     {
                        data.mover.TurnTo(data.moveTarget.rotation);
                     }
                  }
                  else
                  {
                     cleanedDatas.Add(data);
                     RecoverState(data);
                  }
               }
               // Finished units are removed after the foreach rather than inside it, because the
               // list is being enumerated.
               parallelDatas.RemoveList(cleanedDatas);

            } while (actMoving == true);
         }


         isDone = true;
		}


      /// <summary>
      /// A configured end state takes priority; without one, the state saved in oldStates is
      /// restored.
      /// </summary>
      void RecoverState(UnitToPosPair data)
      {
         if (data.stateOnDoneMoving != false)
         {
            data.controller.TransitionToState(data.stateOnDoneMoving.GetType());
         }
         else
         {
            var oldState = oldStates[data.controller];
            data.controller.TransitionToState(oldState, false, true);
         }
      }


      protected override void SpecialInit() {}
   }
}
