/*
 * Destroys its own GameObject once timeBeforeDeath seconds have passed after Start, counted in
 * scaled time by WaitForSeconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	public class DieAfterTime : MonoBehaviour
	{
		[SerializeField] float timeBeforeDeath = 1f;
		IEnumerator Start()
		{
			yield return new WaitForSeconds(this.timeBeforeDeath);
			if (!this.gameObject)
			{
				yield break;
			}
			Destroy(this.gameObject);
		}
	}
}
