/*
 * Combines the results of other condition collections. Each child collection is evaluated, and the
 * booleans it returns are reduced with the inherited testOperator. It has no condition source of
 * its own, which is why getCondsSource returns null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using JG_Lib.Interaction_System;
using JG_Lib;

namespace WellaNor.Interaction_System
{
	public class MultiConditionCollection : BaseConditionCollection
	{
      [TextArea(3, 10)]
      [SerializeField] string hint = "if we want to test conditions from multiple sources, then we use this, first we create as many condition collections, that use whatever soruces then plug them in the collections, and we decide on the operator that will be applied on the result of all collections combined";

      [Tooltip("Collections, that use whatever condition sources they want")]
      [SerializeField] List<BaseConditionCollection> collections = new List<BaseConditionCollection>();

      [Tooltip("if we supply no conditions, what do we return?")]
      [SerializeField] bool defaultTotalResName = false;

      #region public functions

      public override IConditionsSource getCondsSource { get => null; }

      protected override void Reset()
      {
         base.Reset();

         // An editor reset collects the collections on this object and its children.
         // GetComponentsInChildren also returns this object's own component, which is why it is
         // removed next.
         collections = GetComponentsInChildren<BaseConditionCollection>().ToList();
         //remove this, if inside the collections of this level
         if (collections.Contains(this)) { collections.Remove(this); }
      }

      public override bool IsCollectionSatisfied()
      {
         //if we have this, we have to remove it to avoid a stack overFlow;
         if (collections.Contains(this)) { collections.Remove(this); }

         //remove any null, in case we have destroyed something
         collections.RemoveAll(c => c == null);

         var satisfiedList = new List<bool>();
         // Every child is evaluated with no early exit, so all nested collections run even after
         // the outcome is settled.
         foreach (var cs in collections)
         {
            var result = cs.IsCollectionSatisfied();
            satisfiedList.Add(result);
         }


         // defaultTotalResName is passed as the fallback value. Its tooltip ties it to the case
         // with no conditions, such as when every child has been removed as null.
         var res = satisfiedList.CheckOperationOnList(testOperator, defaultTotalResName);
         return res;
      }

      #endregion
   }
}
