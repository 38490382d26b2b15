/*
 * A per-object IConditionsSource that returns a serialized ConditionsSource and names itself by
 * combining the GameObject name with a serialized identifier.
 */
using UnityEngine;
using JG_Lib.Interaction_System;

namespace WellaNor.Interaction_System
{
	public class InstanceConditionsSource : MonoBehaviour, IConditionsSource
	{
      [Tooltip("unique identifier used for saving")]
      [SerializeField] string uniqueIdentifier = "";

      [SerializeField]
      ConditionsSource conditionsSource;

      public ConditionsSource GetConditionsSource()
      {
         return conditionsSource;
      }
      public Object GetHolderObject() { return this; }

      public string GetIdnetifierName()
      {
         // For example, an object named Door with identifier A1 returns "Door A1".
         return name + " " + uniqueIdentifier;
      }
   }
}
