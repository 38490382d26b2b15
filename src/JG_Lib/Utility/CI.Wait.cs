/*
 * Pauses a playable sequence for duration seconds of scaled game time.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Utility
{
	public class P_Wait : UnitPlayable
	{
		[SerializeField] float duration = .1f;

		public override IEnumerator Behavior()
		{
			yield return new WaitForSeconds(duration);
		}
	}
}
