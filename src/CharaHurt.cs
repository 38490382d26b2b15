/*
 * Registers hurt and death as a scheduled action and, when it controls the Animator, picks a
 * random clip index and fires the Hurt or Die trigger. OnHurtAnimStarted is raised whenever a hurt
 * animation was requested and an Animator exists, even with controlAnims off.
 */
using UnityEngine;
using JG_Lib.Characters;
using JG_Lib;

public class CharaHurt : MonoBehaviour, ICharAction
{
	public string GetName { get { return "Character Hurt"; } }
	public bool controlAnims = true;
	[SerializeField]
	private int deathAnimsCount = 1;
	[SerializeField]
	private int hitAnimsCount = 1;
	[Tooltip("If there is no animator this will be used")]
	public float timeToFinishHurt = 1f;
	private Animator animator { get => GetComponent<Animator>(); }
	private ActionsScheduler scheduler { get =>  GetComponent<ActionsScheduler>();  }

	public event System.Action OnHurtAnimStarted; 
	public void OnDeath()
	{
		scheduler.StartAction(this);

		if (animator && controlAnims)
		{
			if (deathAnimsCount > 0)
			{
				// Random.Range with ints excludes the upper bound, so a count of 3 sets RNDAnim to
				// 0, 1 or 2.
				animator.SetInteger("RNDAnim", Random.Range(0, deathAnimsCount));
			}
			animator.SetTrigger("Die");
		}	
	}

	public void OnHurt(bool playHurtAnim)
	{
		scheduler.StartAction(this);

		if (animator & playHurtAnim)
		{
			if (controlAnims)
			{
				if (hitAnimsCount > 0)
				{
					animator.SetInteger("RNDAnim", Random.Range(0, hitAnimsCount));
				}
				animator.SetTrigger("Hurt");

				if (animator.HasVariable("MoveActionForward"))
				{
					animator.ResetTrigger("MoveActionForward");
				}
			}
			OnHurtAnimStarted?.Invoke();
		}
	}
	public void Cancel()
	{
	}
}
