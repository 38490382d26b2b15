using System;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Interaction_System;

namespace WellaNor.Interaction_System
{
    /// <summary>
    /// The conditions of one level, kept in an asset (Resources/Conditions, named "C_" + the
    /// scene's name). Every loaded asset is listed in globalconds.
    /// </summary>
    public class GlobalLevelConditions : ScriptableObject, IConditionsSource
    {
        public static List<GlobalLevelConditions> globalconds = new List<GlobalLevelConditions>();

        public List<Condition> conditions = new List<Condition>();

        [NonSerialized] ConditionsSource source;

        void OnEnable()
        {
            if (!globalconds.Contains(this))
                globalconds.Add(this);
        }

        void OnDisable()
        {
            globalconds.Remove(this);
        }

        /// <summary>
        /// Back to the level's start: no condition satisfied.
        /// </summary>
        public void ReSet()
        {
            foreach (var condition in conditions)
                condition.satisfied = false;
        }

        /// <summary>
        /// A source over this asset's own condition list.
        /// </summary>
        public ConditionsSource GetConditionsSource()
        {
            if (source == null)
                source = new ConditionsSource();
            source.conditions = conditions;
            return source;
        }

        public UnityEngine.Object GetHolderObject()
        {
            return this;
        }

        public string GetIdnetifierName()
        {
            return name;
        }
    }
}
