/*
 * A condition collection whose conditions come from an assigned InstanceConditionsSource, which it
 * hands to the base class through getCondsSource.
 */
using UnityEngine;
using JG_Lib.Interaction_System;

namespace WellaNor.Interaction_System
{
	public class InstanceConditionCollection : BaseConditionCollection
   {
      [SerializeField] 
      InstanceConditionsSource instanceConditionsSource;
      public override IConditionsSource getCondsSource { get => InstanceConditionsSource; }
      public InstanceConditionsSource InstanceConditionsSource { get => instanceConditionsSource; }



      protected override void Reset()
      {
         // Unity calls this on an editor reset; the prefix is added before base.Reset is called.
         description = "Instance " + description;
         base.Reset();
      }
   }
}
