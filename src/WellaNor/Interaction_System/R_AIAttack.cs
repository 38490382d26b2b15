/*
 * A reaction that makes a unit walk to a target and attack it, either once or again and again
 * until the unit or the target dies. Activate puts the unit into AI_ReactionControlledState and
 * then runs AttackLoop. AttackLoop first moves to the target through MoveToTarget, then starts an
 * attack and waits until the Fighter stops attacking. isDone is set only after the last loop ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WellaNor.Characters;
using JG_Lib.Characters;
using JG_Lib.Interaction_System;
namespace WellaNor.Interaction_System
{
	public class R_AIAttack : Reaction
	{
      [SerializeField]
      UnitBody3D controller;

      [Header("Core")]
      [SerializeField] CommandType commandType = CommandType.TillDead;
      enum CommandType { SingleAttack, TillDead };

      [SerializeField] List<AttackUsableData> attacksGroup = new List<AttackUsableData>();


      [Header("Movement")]
      [SerializeField] bool updateMoveType = true;
      [SerializeField] Mover.MoveType moveType = Mover.MoveType.Run;

      [Header("Attack")]
      [SerializeField] GameObject attackTarget;


      List<AttackUsableData> oriAttacksData = new List<AttackUsableData>();


		protected override IEnumerator Activate()
		{
         Fighter fighter = controller.GetComponent<Fighter>();
         Mover mover = controller.GetComponent<Mover>();
         // If the unit has no Fighter or Mover, or is already dead, the reaction finishes at once
         // without acting.
         if( fighter == false || mover == false || controller.isDead == true) { isDone = true; yield break; }

         // The controller is switched to the reaction-controlled state, then attacks once, or
         // until it or its target is dead.
         controller.TransitionToState<AI_ReactionControlledState>();
         do { yield return StartCoroutine(AttackLoop(mover, fighter)); }
         while (commandType == CommandType.TillDead && !controller.isDead && !attackTarget.GetComponent<GW_Health>().isDead);
         isDone = true;
		}



      protected override void SpecialInit() {}

      IEnumerator AttackLoop(Mover mover, Fighter fighter)
      {
         yield return StartCoroutine(MoveToTarget(mover));

         fighter.StartAttack(attackTarget);

         yield return new WaitUntil(() => fighter.IsAttacking == false);
      }

       IEnumerator MoveToTarget(Mover mover)
      {
         // If the target position cannot be reached, the unit does not move, and the attack starts
         // from where the unit stands.
         if (mover.CanMoveTo(attackTarget.transform.position))
         {
            if (updateMoveType) { mover.MoveTo(attackTarget.transform, moveType); }
            else { mover.MoveTo(attackTarget.transform); }

            yield return new WaitUntil(() => mover.isMoving == false);

            mover.Cancel();
         }
      }
	}
}
