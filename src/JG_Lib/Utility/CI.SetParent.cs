/*
 * Reparents a transform, or detaches it to the scene root when newParent is null, then waits one
 * frame before finishing.
 */
using System.Collections;
using UnityEngine;

#region Self_Notes
/**
  本 transform control for components
 **/
#endregion

namespace JG_Lib.Utility
{
	public class P_SetParent : UnitPlayable
	{
		[SerializeField] Transform transformToSet = null;

		[Header("Null for no parent")]
		[SerializeField] Transform newParent = null;

		public override IEnumerator Behavior()
		{
			// By default, SetParent keeps the transform's world position, rotation and scale.
			transformToSet.SetParent(newParent);
			yield return null;
		}
	}
}
