/*
 * Runs a configured UnityEvent as a playable step, optionally waiting before and after it. Delays
 * of zero or less are skipped, and the after-delay defaults to 0.1 seconds.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
	public class P_CallFunction : UnitPlayable
	{

		[SerializeField] float delayBef = 0f;
		[SerializeField] UnityEvent u_Function = null;
		[SerializeField] float delayAfter = .1f;

		public override IEnumerator Behavior()
		{
			if (delayBef > 0) yield return new WaitForSeconds(delayBef);
			u_Function.Invoke();
			if (delayAfter > 0) yield return new WaitForSeconds(delayAfter);
		}
	}
}
