/*
 * Sets every listed GameObject active or inactive to match activity, all in one frame, then
 * finishes.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Utility
{
	public class P_SetObjsActivity : UnitPlayable
	{
		[SerializeField] GameObject[] objs = { };
		[SerializeField] bool activity = false;

		public override IEnumerator Behavior()
		{
			foreach (var item in objs)
			{
				item.SetActive(activity);
			}
			yield break;
		}
	}
}
