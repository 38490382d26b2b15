/*
 * Saves and restores the condition lists of conditions sources as scene save data, one entry per
 * source, keyed "Global Conditions " plus that source's name. BaseConditionsSavable leaves the
 * choice of sources to subclasses. ConditionsSavable instead finds GlobalLevelConditions assets
 * under the Resources folder "Conditions" and handles either all of them or only the one for the
 * active scene. Capture stores each source's conditions under its key, and recovery reads the same
 * keys back and hands each stored condition to ModifyCondition. Both directions must build keys
 * the same way, or saved entries are not found.
 */
using JG_Lib.Interaction_System;
using JG_Lib.Saving;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WellaNor.Interaction_System;

namespace Honor.Core
{
    public abstract class BaseConditionsSavable : SceneSavable
    {
        /// <summary>
        /// Each source's identifier name becomes part of its key, so two sources with the same name
        /// would write to one entry.
        /// </summary>
        protected abstract List<IConditionsSource> GetConditionsSources();
        public override void RecoverState(object data)
        {
            var state = GetState(data);
            foreach (var item in GetConditionsSources())
            {
                var key = "Global Conditions " + item.GetIdnetifierName();
                var conditions = state[key];
                // Stored data is converted to a Condition array, and each condition is applied one
                // by one rather than replacing the source's list.
                foreach (var condition in FileSaver.JToObject<Condition[]>(conditions))
                {
                    item.GetConditionsSource().ModifyCondition(condition);
                }
            }
        }

        public override object CaptureState()
        {
            var state = GetNewDataStruct();
            foreach (var item in GetConditionsSources())
            {
                var key = "Global Conditions " + item.GetIdnetifierName();
                state[key] = item.GetConditionsSource().conditions;
            }

            return state;
        }
    }
    public class ConditionsSavable : SceneSavable
    {
        /// <summary>
        /// When true, only the conditions asset of the active scene is captured and recovered;
        /// otherwise every asset found under Resources/Conditions is.
        /// </summary>
        [SerializeField] bool saveOnlyCurrent = true;

        /// <summary>
        /// Loads the assets again on every access, so each use works on a freshly loaded array.
        /// </summary>
        private GlobalLevelConditions[] LevelsConditions => Resources.LoadAll<GlobalLevelConditions>("Conditions");
        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (var item in LevelsConditions)
            {
                item.ReSet();
            }
        }
        protected override void Reset()
        {
            // A fixed custom id names this component's save entry "Level Conditions" instead of
            // using a generated id.
            key.idType = JG_Lib.StringGuid.IDType.Custom;
            key.uniqueIdentifier = "Level Conditions";
        }

        public override void RecoverState(object data)
        {
            var state = GetState(data);
            if (saveOnlyCurrent)
            {
                var conditionsSource = GetCurrentConditions();
                // Without an asset for this scene, nothing is recovered.
                if (!conditionsSource)
                {
                    return;
                }
                var key = "Global Conditions " + conditionsSource.name;
                var conditions = state[key];
                foreach (var condition in FileSaver.JToObject<Condition[]>(conditions))
                {
                    conditionsSource.GetConditionsSource().ModifyCondition(condition);
                }

                return;
            }

            foreach (var item in LevelsConditions)
            {
                var key = "Global Conditions " + item.name;
                var conditions = state[key];
                foreach (var condition in FileSaver.JToObject<Condition[]>(conditions))
                {
                    item.GetConditionsSource().ModifyCondition(condition);
                }
            }
        }


        public override object CaptureState()
        {
            var state = GetNewDataStruct();

            if (saveOnlyCurrent)
            {
                var conditions = GetCurrentConditions();
                if (!conditions)
                {
                    // With no asset for the current scene, an empty data set is saved.
                    return state;
                }
                var key = "Global Conditions " + conditions.name;
                state[key] = conditions.conditions;

                return state;

            }
            foreach (var item in LevelsConditions)
            {
                var key = "Global Conditions " + item.name;
                state[key] = item.conditions;
            }

            return state;
        }
        /// <summary>
        /// Matches by asset name, "C_" plus the active scene's name: for a scene "Forest" it looks
        /// for "C_Forest", and it returns null if no asset has that name.
        /// </summary>
        private GlobalLevelConditions GetCurrentConditions()
        {
            var conditions = LevelsConditions;
            var currSceneName = SceneManager.GetActiveScene().name;
            var currConditionsName = "C_" + currSceneName;
            for (int i = 0; i < conditions.Length; i++)
            {
                if (conditions[i].name == currConditionsName)
                {
                    return conditions[i];
                }
            }
            return null;
        }
    }
}
