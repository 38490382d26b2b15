/*
 * Runs a character's attack as a state machine driven from Update. StartAttack registers with the
 * ActionsScheduler, sets the Animator's AttackType and enters TryingToAttack; once the Mover
 * reports it faces the target, the IsAttacking animator bool is set and the state becomes
 * AttackingByAnim. A_OnAttackEnded moves it to InAttackCD, where cdCounter counts down from 1 over
 * the cooldown time. EndAttackBehavior then either starts the next attack queued in cycleData or
 * calls Cancel to end the cycle. Attack ranges are each attack's min or max plus a scale-dependent
 * radius, scaled by the body transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Characters
{
	public class Fighter : MonoBehaviour, ICharAction, IUnitBodyUser
	{
		/// <summary>
		/// Defaults to a single attack with ID 0.
		/// </summary>
		[HideInInspector]
		[SerializeField] private List<AttackType> attacks = new() { new AttackType { attackID = 0 } };
		[SerializeField] private AttackType currAttackType = new AttackType();
		[SerializeField] private GameObject m_actualBody;
		[Header("Read Only")]
		[SerializeField] float timeInAttack;
		[SerializeField] AttackState attackState;
		[SerializeField] float cdCounter;

		Animator animator;
		ActionsScheduler scheduler;
		Mover mover;
		GameObject target;
		float lastScaleMag;
		float rad;
		bool hasLoopedVariable;
		float loopedAttackTimer;
		/// <summary>
		/// Added to the cooldown length in Update; with afterAttackAnimEndCD at 0 the cooldown
		/// lasts this long, provided the value stays above zero.
		/// </summary>
		float afterAttackDelay = 0.01f;
		AttackCycleUsableData cycleData = new AttackCycleUsableData();
		public void SetBody(GameObject owner, GameObject body)
		{
			m_actualBody = body;
		}

		public enum AttackState
		{
			NONE, TryingToAttack, AttackingByAnim, InAttackCD
		}
		public bool IsAttacking => attackState != AttackState.NONE;
		public AttackType CurrAttackType => currAttackType;
		public string GetName => "Fighter :: " + name;

		public GameObject lastActiveTarget => target;
		public AttackType GetAttackTypeByIndex(int index)
		{
			// Out-of-range indices are clamped, so index 5 on three attacks returns attacks[2] and
			// index -1 returns attacks[0].
			if (attacks.Count == 0) return null;
			if (attacks.Count == 1) return attacks[0];
			index = Mathf.Clamp(index, 0, attacks.Count - 1);
			return attacks[index];
		}
		public List<AttackType> GetAllAttacks => attacks;
		public bool IsInLoopedAttack { get; private set; }

		public Action onAttackCycleEnded { get; set; }
		public Action onAttackStarted { get; set; }
		public Action onSingleAttackEnded { get; set; }
		public Action onAttackCanceled { get; set; }
		public Action onAttackLoopedStopped { get; set; }

		public List<AttackUsableData> queuedAttacks => cycleData.attacks;

		bool isInCD => cdCounter > 0;

		void Awake()
		{
			animator = GetComponent<Animator>();
			scheduler = GetComponent<ActionsScheduler>();
			mover = GetComponent<Mover>();

			UpdateRad();
			ApplyAttackSpeedMulti(1);

			CheckAttackRanges();

			// Cached once so that looped attacks are used only when the Animator has this
			// parameter.
			hasLoopedVariable = animator.HasVariable("IsInLoopedAttack");
		}
		void Update()
		{
			
			// A scale change recomputes rad, which every range getter adds before scaling.
			if (!Mathf.Approximately(transform.localScale.magnitude, lastScaleMag))
			{
				UpdateRad();
			}

			if (!IsAttacking) return;
			{
				if (attackState == AttackState.TryingToAttack)
				{
					// The state stays TryingToAttack until TurnTo reports the character is facing
					// the target.
					if (mover && mover.TurnTo(target.transform.position))
					{
						animator.SetBool("IsAttacking", true);
						attackState = AttackState.AttackingByAnim;
					}
				}
				else if (attackState == AttackState.AttackingByAnim)
				{
					// A duration of -1 (infinite) never passes this check, so such a loop runs
					// until StopLoopedAttack is called.
					if(loopedAttackTimer > 0)
					{
						loopedAttackTimer -= Time.deltaTime;
						if(loopedAttackTimer < 0)
						{
							StopLoopedAttack();
						}
					}
					// Held at 1 so that the cooldown starts full once the state becomes
					// InAttackCD.
					cdCounter = 1;
					if(mover
						&& target
						&& CurrAttackType.rotateWhileAttacking)
					{
						mover.TurnTo(target.transform.position);
					}
				}
				else if (attackState == AttackState.InAttackCD)
				{
					// Dividing by the cooldown length makes cdCounter reach 0 after that many
					// seconds. For example, with afterAttackAnimEndCD 0.49 and a delay of 0.01,
					// each second subtracts 2, so the cooldown lasts 0.5 s.
					cdCounter -= Time.deltaTime / (CurrAttackType.afterAttackAnimEndCD + afterAttackDelay);
					if (cdCounter <= 0) EndAttackBehavior();
				}

				// Counts time in every non-idle state, including the turning phase;
				// IsInCancellationTime compares against it.
				timeInAttack += Time.deltaTime;
			}
		}

		

		/// <summary>
		/// An unknown ID keeps the current attack type and returns false.
		/// </summary>
		public bool UpdateAttackType(int newAttackID)
		{
			AttackType newAttackType = attacks.Find(a => a.attackID == newAttackID);
			if (newAttackType == null) { Debug.LogWarning("No Attack Was Found :: " + newAttackID); return false; }
			currAttackType = newAttackType;
			return true;
		}

		public void StartAttack(GameObject target)
		{
			// Restarts with the current attack's ID.
			StartAttack(target , CurrAttackType.attackID);
		}

		public void StartAttack(GameObject target, AttackCycleUsableData cycleData, bool isLooped = false, float loopedAttackDur = 1)
		{
			// An empty cycle returns before any state is touched.
			if (cycleData.attacks.Count == 0)
				return;
			this.target = target;
			this.cycleData = cycleData;

			AttackUsableData attackData = queuedAttacks[0];
			// The first queued attack's speed and delay are applied, then it is removed so that
			// EndAttackBehavior picks up the next one.
			ApplyAttackData(queuedAttacks[0]);
			queuedAttacks.RemoveAt(0);

			StartAttack(target, attackData.attackType, isLooped, loopedAttackDur);
		}
		public void StartAttack(GameObject target, int attackType, bool isLooped =false, float loopedAttackDur = 1)
		{
			// Unknown IDs abort here with a warning and no state change.
			if (!UpdateAttackType(attackType)) return;

			foreach (var item in attacks)
			{
				if (item.attackID == attackType)
				{
					currAttackType = item;
					break;
				}
			}
			animator.SetInteger("AttackType", currAttackType.attackID);
			this.target = target;
			scheduler.StartAction(this);

			attackState = AttackState.TryingToAttack;
			timeInAttack = 0;

			if (isLooped && hasLoopedVariable)
			{
				// Any positive duration, or exactly -1, enables the loop; 0 or other negative
				// values give a normal single attack.
				if (loopedAttackDur > 0 || Mathf.Approximately(loopedAttackDur, -1))	//-1 is infinite
				{
					animator.SetBool("IsInLoopedAttack", true);
					loopedAttackTimer = loopedAttackDur;
					IsInLoopedAttack = true;
				}
			}

			onAttackStarted?.Invoke();
		}
		public void StopLoopedAttack()
		{
			if (hasLoopedVariable && IsInLoopedAttack)
			{
				loopedAttackTimer = 0;
				animator.SetBool("IsInLoopedAttack", false);
				onAttackLoopedStopped?.Invoke();
				IsInLoopedAttack	= false;
			}
		}
		
		/// <summary>
		/// Resets to idle from any state, discards queued attacks and stops a looped attack.
		/// onAttackCanceled fires only if an attack was running, but onAttackCycleEnded fires on
		/// every call.
		/// </summary>
		public void Cancel()
		{
			if (IsAttacking)
			{
				animator.SetBool("IsAttacking", false);
				onAttackCanceled?.Invoke();
			}
			attackState = AttackState.NONE;
			timeInAttack = 0;
			cycleData = new AttackCycleUsableData();

			StopLoopedAttack();

			onAttackCycleEnded?.Invoke();
		}
		


		void ApplyAttackData(AttackUsableData attackUsableData)
		{
			float speedMulti = attackUsableData.speedMulti;
			ApplyAttackSpeedMulti(speedMulti);

			afterAttackDelay = attackUsableData.afterAttackDelay;
		}
		void ApplyAttackSpeedMulti(float val)
		{
			if (animator.HasVariable("AttackSpeedMulti")) animator.SetFloat("AttackSpeedMulti", val);
		}
		/// <summary>
		/// Builds a pool in which each randomizable attack appears weigth times, with 0 and 1 both
		/// counting once, then picks uniformly. For example, weights 3 and 1 give the first attack
		/// a 3-in-4 chance. Returns 0 when nothing is eligible.
		/// </summary>
		public int GetRNDAttack()
		{
			if (attacks.Count == 0) return 0;
			List<AttackType> weigted = attacks.FindAll(a => a.isRandomizableAttack);
			if (weigted.Count == 0) return 0;
			List<AttackType> weightedAll = new List<AttackType>();

			foreach (AttackType item in weigted)
			{
				if (item.weigth == 0 || item.weigth == 1) weightedAll.Add(item);
				else for (int i = 0; i < item.weigth; i++)
					{
						weightedAll.Add(item);
					}
			}

			// Reached when every randomizable attack had a negative weight, which adds nothing to
			// the pool.
			if (weightedAll.Count == 0) return 0;
			int index = UnityEngine.Random.Range(0, weightedAll.Count);
			return weightedAll[index].attackID;
		}

		public bool IsInCancellationTime()
		{
			// The threshold is compared against timeInAttack seconds, counted from when
			// StartAttack was called.
			return timeInAttack <= CurrAttackType.cancellationThreshold;
		}

		public bool IsActiveAttackTargetInRange(float range)
		{
			if(lastActiveTarget == null) return false;
			Vector3 dist = lastActiveTarget.transform.position - transform.position;
			// Height is ignored, so only horizontal distance counts.
			dist.y = 0;
			return dist.magnitude <= range;
		}

		/// <summary>
		/// Logs a warning for any scaled range within twice the agent's stopping distance. For
		/// example, a stopping distance of 1 flags every attack whose scaled min or max comes to 2
		/// or less.
		/// </summary>
		void CheckAttackRanges()
		{
			UnityEngine.AI.NavMeshAgent agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
			if (!agent) return;

			float stoppingDis = agent.stoppingDistance * 2;
			for (int i = 0; i < GetAllAttacks.Count; i++)
			{
				float attackStart = GetAttackStartRange(i);
				float attackEnd = GetAttackEndRange(i);

				if (attackStart <= stoppingDis)
				{
					Debug.LogWarning("AttackStart Of :: " + name +" :: " + i +  " Is Less than stopping distance, can cause weird behaviors" + " :: stopping dia :: " + stoppingDis + " :: attackStart :: " + attackStart, gameObject);
				}
				if (attackEnd <= stoppingDis)
				{
					Debug.LogWarning("AttackEnd Of :: " + name +" :: " + i + " Is Less than stopping distance, can cause weird behaviors" + ":: stopping dia :: " + stoppingDis + " :: attackEnd :: " + attackEnd, gameObject);
				}
			}
		}

		public float GetAttackStartRange(int index)
		{

			return GetScaled(GetBaseAttackStartRange(GetAttackTypeByIndex(index)));
		}
		public float GetAttackEndRange(int index)
		{
			return GetScaled(GetBaseAttackEndRange(GetAttackTypeByIndex(index)));
		}
		public float GetAttackStartRange()
		{
			return GetScaled(GetBaseAttackStartRange(CurrAttackType));
		}

		public float GetAttackEndRange()
		{
			return GetScaled(GetBaseAttackEndRange(CurrAttackType));
		}

		private float GetScaled(float f)
		{
			return Extentions.GetScaledFloat(f, m_actualBody.transform);
		}
		private float GetBaseAttackStartRange(AttackType attack)
		{
			return attack.min + rad;
		}
		private float GetBaseAttackEndRange(AttackType attack)
		{
			return attack.max + rad;
		}

		/// <summary>
		/// cdCounter is left at 1 from AttackingByAnim, so the cooldown in Update starts from full.
		/// </summary>
		private void A_OnAttackEnded(List<object> os)
		{
			animator.SetBool("IsAttacking", false);
			attackState = AttackState.InAttackCD;
			

		}

		/// <summary>
		/// The state is set to NONE first, so if the queue is empty, Cancel does not raise
		/// onAttackCanceled and only ends the cycle.
		/// </summary>
		private void EndAttackBehavior()
		{
			onSingleAttackEnded?.Invoke();
			attackState = AttackState.NONE;

			if (queuedAttacks.Count == 0)
			{
				Cancel();
				return;
			}

			timeInAttack = 0;
			int newAtk = queuedAttacks[0].attackType;
			ApplyAttackData(queuedAttacks[0]);
			queuedAttacks.RemoveAt(0);
			// isLooped is not passed, so chained attacks always run unlooped.
			StartAttack(lastActiveTarget, newAtk);
		}

		private void UpdateRad()
		{
			// The magnitude is stored so that Update recomputes the radius only when the scale
			// changes.
			lastScaleMag = transform.localScale.magnitude;
			rad = transform.GetRad(0.5f);
		}


	}
}
