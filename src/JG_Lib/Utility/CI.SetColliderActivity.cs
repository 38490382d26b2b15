/*
 * Enables or disables a set of colliders in one frame: the serialized list plus any colliders
 * found under headToScan.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility
{
	public class P_SetCollidersActivity : UnitPlayable
	{
		[SerializeField] Transform headToScan = null;
		[SerializeField] List<Collider> colliders = new List<Collider>();
		[SerializeField] bool newActivity = false;

		public override IEnumerator Behavior()
		{
			var cols = new List<Collider>();
			cols.AddList(colliders);
			if (headToScan != null)
			{
				// Without includeInactive, GetComponentsInChildren finds colliders only on active
				// objects, and it includes headToScan's own colliders.
				cols.AddList(headToScan.GetComponentsInChildren<Collider>().ToList());
			}

			foreach (var c in cols)
			{
				c.enabled = newActivity;
			}

			yield break;
		}
	}
}
