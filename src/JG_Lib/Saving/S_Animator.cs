/*
 * Saves the short name hash of the animator's current state on layer 0 and plays that state again
 * on recovery. The time within the state is not saved.
 */
using JG_Lib.Saving;
using UnityEngine;
namespace JG_Lib.Saving
{
	[RequireComponent(typeof(Animator))]
	public class S_Animator : SceneSavable

	{
		private Animator animator => GetComponent<Animator>();
		public override object CaptureState()
		{
			return animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
		}

		public override void RecoverState(object data)
		{
			int recAnimatorState = FileSaver.JToObject<int>(data);
			animator.Play(recAnimatorState);
		}
	}
}
