/*
 * Base class for step components whose Behavior coroutine is run through Play, which raises
 * onCompleted when it is done.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

#region Self_Notes
/**
‼ main util classes for all playables
 **/
#endregion

namespace JG_Lib.Utility
{
	[RequireComponent(typeof(UnitEventsCollection))]
	public abstract class UnitPlayable : MonoBehaviour
	{
		public event System.Action onCompleted;

		protected virtual void Reset ()
		{

		}

		public abstract IEnumerator Behavior();
		/// <summary>
		/// Behavior runs only if this GameObject itself is active (activeSelf, which ignores
		/// parents). onCompleted fires either way.
		/// </summary>
		public IEnumerator Play ()
		{
			if (gameObject.activeSelf)
			{
				yield return StartCoroutine(Behavior());
			}

			onCompleted?.Invoke();
		}
	}
}
