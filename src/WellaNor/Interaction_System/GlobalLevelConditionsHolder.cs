/*
 * Resets the assigned level conditions whenever this component is disabled, and skips the reset
 * when none is assigned.
 */
using UnityEngine;

namespace WellaNor.Interaction_System
{
	public class GlobalLevelConditionsHolder : MonoBehaviour
	{
      public GlobalLevelConditions conditionsOfLevel;

      void OnDisable()
      {
         if(conditionsOfLevel != false) { conditionsOfLevel.ReSet(); }
		}
	}
}
