/*
 * Serializable setting applied to an object's UnitBody. Depending on mode, it sets the unit's
 * external think flag, sends it to a named state, or leaves it alone.
 */
using UnityEngine;
using JG_Lib.Characters;

[System.Serializable]
public class AIGeneralControl
{
	public enum Mode
	{
		Activity,
		State,
		DoNothing
	}
	public Mode mode;
	public bool activity;
	[Tooltip("Only used in state mode, and in UnitBody")]
	public string fullStateName = "";


	public void ApplyWorkOn(GameObject controller)
	{
		UnitBody unit = controller.GetComponent<UnitBody>();
		switch (mode)
		{
			case Mode.Activity:
				unit.SetExtCanThink(activity);
				break;
			case Mode.State:
				// Thinking is switched on before the empty-name check, so the unit is re-enabled
				// even when the transition is then skipped with a warning.
				if (!unit.CanThink) { unit.SetExtCanThink(true); }
				if(string.IsNullOrEmpty(fullStateName))
				{
					Debug.LogWarning("Trying to transition to an empty state on "+ controller.name, controller.gameObject);
					return;
				}
				unit.TransitionToState(fullStateName, false, true, null);
				break;
			case Mode.DoNothing:
				return;
			default:
				Debug.LogWarning("Undefined State, investigate : " + controller.name,controller);
				break;
		}
	}
}
