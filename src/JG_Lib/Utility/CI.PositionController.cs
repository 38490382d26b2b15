/*
 * Moves a transform onto another transform's world position plus an offset, in one frame. Nothing
 * moves when either transform is unassigned.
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
	public class P_SetPosition : UnitPlayable
	{
		[Header("Core")]
		[SerializeField] Transform transformToSet = null;
		[SerializeField] bool setLocal = true;

		[Header("Target Position")]
		[SerializeField] Transform targetPos = null;

		[Header("Offset")]
		[SerializeField] Vector3 targetPosOffset = Vector3.zero;

		public override IEnumerator Behavior()
		{
			if (transformToSet == null) yield break;

			if (targetPos)
			{
				if (setLocal)
				{
					// In local mode the offset is applied in the parent's space. Example: a parent
					// at (10,0,0) with no rotation or scale and a target at (12,1,0) give a local
					// point of (2,1,0), and an offset of (0,1,0) makes it (2,2,0). Without a
					// parent, world and local positions are the same.
					Vector3 localTarget = transformToSet.parent ? transformToSet.parent.InverseTransformPoint(targetPos.position) : targetPos.position;
					transformToSet.localPosition = localTarget + targetPosOffset;
				}
				else
				{
					// Here the offset is a world-space vector.
					transformToSet.position = targetPos.position + targetPosOffset;
				}
			}

			yield break;
		}
	}
}
