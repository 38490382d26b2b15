/*
 * Action modifier asset that returns the initial weight unchanged and does not force the action to
 * run.
 */
using UnityEngine;
using JG_Lib.Characters;

[CreateAssetMenu(fileName = "DistToPlayerActionModifier", menuName = "JG_Lib/Characters/DistToPlayerActionModifier")]
public class DistanceToPlayerActionModifier : UnitStateActionModifier
{

	protected override int I_GetModifiedWeigth(int initialWeigth, GameObject owner)
	{
		return initialWeigth;
	}

	protected override bool I_IsForcedToRun(GameObject owner)
	{
		return false;
	}
}
