/*
 * Performs a fixed two-stage attack on timers: a charge stage of chargeDur seconds with its effect
 * loop, then an attack stage of attackDur seconds with the damager object active. When the attack
 * stage ends, Cancel resets everything. Each pending stage is stored in activeStage, so Cancel can
 * stop whichever delayed callback is waiting.
 */
using System;
using UnityEngine;

namespace JG_Lib.Characters
{
	public class FighterTimed : MonoBehaviour, ICharAction
	{
		[SerializeField] float chargeDur = 1.5f;
		[SerializeField] float attackDur = 1;
		ActionsScheduler scheduler;

		[SerializeField] Utility.UnitEventsCollection chargeLoop;
		[SerializeField] Utility.UnitEventsCollection attackLoop;

		[SerializeField] GameObject damager;

		bool isAttacking;
		public bool IsAttacking => isAttacking;

		Coroutine activeStage;

		void Awake()
		{
			scheduler = GetComponent<ActionsScheduler>();
		}

		public void StartAttack(GameObject attackTarget, int atkID)
		{
			scheduler.StartAction(this);

			onAttackStarted?.Invoke();
			chargeLoop.StartLoop();
			activeStage = this.InvokeDelayed(chargeDur, delegate
			{
				isAttacking = true;
				chargeLoop.StopLoop();
				attackLoop.StartLoop();

				damager.SetActive(true);

				activeStage = this.InvokeDelayed(attackDur, () =>
				 {
					 damager.SetActive(false);
					 attackLoop.StopLoop();

					 // The normal end also goes through Cancel, and since isAttacking is still
					 // true here, onAttackCanceled fires as well.
					 Cancel();

				 });
			});
		}

		public void Cancel()
		{
			// onSingleAttackEnded and onAttackCycleEnded fire on every call, including a cancel
			// during the charge stage.
			if (isAttacking) onAttackCanceled?.Invoke();
			onSingleAttackEnded?.Invoke();
			onAttackCycleEnded?.Invoke();

			chargeLoop.StopLoop();
			attackLoop.StopLoop();

			damager.SetActive(false);

			// Stopping the stored coroutine prevents a pending stage from re-enabling the damager
			// after a cancel.
			if (activeStage != null)
			{
				StopCoroutine(activeStage);
				activeStage = null;
			}
			isAttacking = false;
		}

		public string GetName => "Fighter Named :: " + name;

		public Action onAttackCycleEnded { get; set; }
		public Action onAttackStarted { get; set; }
		public Action onSingleAttackEnded { get; set; }
		public Action onAttackCanceled { get; set; }

		public void EndSingleAttack()
		{
			Cancel();
		}
	}
}
