/*
 * Sets a transform's rotation from Euler angles in local or world space, in one frame. The angles
 * come from targetPos when it is assigned, otherwise from vTargetAngles.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

#region Self_Notes
/**
  本 transform control for components
 **/
#endregion

namespace JG_Lib.Utility
{
	public class P_SetRotation : UnitPlayable
	{
		[SerializeField] Transform transformToSet = null;
		[SerializeField] bool setLocal = true;

		[SerializeField] Vector3 vTargetAngles = Vector3.zero;
		[SerializeField] Transform targetPos = null;

		public override IEnumerator Behavior()
		{
			if (transformToSet == null) yield break;

			if (setLocal)
			{
				// This copies targetPos's local angles, which are relative to targetPos's own
				// parent, not to transformToSet's parent.
				transformToSet.localEulerAngles = (targetPos != null) ? targetPos.localEulerAngles : vTargetAngles;
			}
			else
			{
				transformToSet.eulerAngles = (targetPos != null) ? targetPos.eulerAngles : vTargetAngles;
			}

			yield break;
		}
	}
}
