/*
 * When a collider with a listed tag enters, starts a custom action on its UnitCustomAction. The
 * name is picked at random from the list, or none is passed if the list is empty, and the
 * aiControl asset goes along either way. External instances ignore their own trigger and are
 * applied through the static ApplyBehaviorOn.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Characters;
using JG_Lib;
using JG_Lib.Utility;
using WellaNor.Utility;

public class TriggerUnitCustomAction : MonoBehaviour
{
	[ExposedScriptableObject]
	public Var_AIGeneralControlPair aiControl;
	public List<string> customActionsNames = new List<string>() { "Vanish A", "Vanish B", "Vanish C" };
	public List<string> tagsToDetect = new List<string>() { "Enemy" };
	public bool isExternal;
	private void OnTriggerEnter(Collider other)
	{
		if (isExternal) { return; }
		ApplyBehaviorOn(other.gameObject, this);
	}

	public static void ApplyBehaviorOn(GameObject other, TriggerUnitCustomAction info)
	{
		if (!info.tagsToDetect.Contains(other.tag)) { return; }
		UnitCustomAction uca = other.GetComponent<UnitCustomAction>();
		if (!uca) { return; }
		if (info.customActionsNames.Count == 0)
		{
			uca.StartCustomAnimAction(info.aiControl);
		}
		else
		{
			int rnd = Random.Range(0, info.customActionsNames.Count);
			string chosenCustomAnim = info.customActionsNames[rnd];
			uca.StartCustomAnimAction(chosenCustomAnim, info.aiControl);
		}

	}
}
