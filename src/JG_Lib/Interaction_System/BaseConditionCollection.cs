using System.Collections.Generic;
using UnityEngine;
using WellaNor.Interaction_System;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// A set of required conditions tested against one conditions source; the results are joined
    /// with testOperator. A required condition that the source does not hold is left out.
    /// </summary>
    public abstract class BaseConditionCollection : MonoBehaviour
    {
        public string description = "";
        [SerializeField] protected DecisionOperator testOperator = DecisionOperator.And;
        [SerializeField] protected Condition[] requiredConditions = new Condition[0];

        public abstract IConditionsSource getCondsSource { get; }

        /// <summary>
        /// Editor defaults are the field initializers; subclasses add their own.
        /// </summary>
        protected virtual void Reset() { }

        public virtual bool IsCollectionSatisfied()
        {
            var source = getCondsSource?.GetConditionsSource();
            var results = new List<bool>();
            foreach (var required in requiredConditions)
            {
                var held = source?.GetCondOfKey(required.description) ?? source?.GetCondOfHash(required.GetHash());
                if (held == null)
                {
                    Debug.LogWarning("cond " + required.description + " : " + name + " : not in the collection's source", gameObject);
                    continue;
                }
                results.Add(required.IsSatisfied(held));
            }
            return results.CheckOperationOnList(testOperator);
        }
    }
}
