/*
 * Runs another Interactable's Interact coroutine and passes this component to it. With wait set,
 * this step finishes only when that coroutine ends; otherwise it starts the coroutine and finishes
 * at once.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
	public class P_PlayInteractable : UnitPlayable
	{
		[SerializeField] Interactable interactable = null;
		[SerializeField] bool wait = false;

		public override IEnumerator Behavior()
		{
			if (interactable == null) yield break;

			if (wait)
			{
				yield return StartCoroutine(interactable.Interact(this));
				yield break;
			}

			/***** else *****/
			StartCoroutine(interactable.Interact(this));
		}
	}
}
