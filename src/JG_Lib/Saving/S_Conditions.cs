/*
 * Saves and restores the level's condition lists as one dictionary, which Reset files under the
 * fixed key LevelConditions. Instance conditions come from IConditionsSource components on the
 * listed GameObjects and global ones from GlobalLevelConditions. Each list goes under a prefixed
 * name key. Enabling resets the global condition sets and publishes this component through the
 * static inst.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Interaction_System;
using WellaNor.Interaction_System;

namespace JG_Lib.Saving
{
///Will save all Win Lose conditions For the level
/// Warning this must be at the top of all savables to allow it to fix any datya first before other objects access it.
public class S_Conditions : SceneSavable
{
        #region Pub
        const string instanceCondsKey = "instanceCondsKey";
        const string globalcondsKey = "globalCondsKey";
        /// <summary>
        /// Set on each OnEnable, so it refers to the most recently enabled instance.
        /// </summary>
        public static S_Conditions inst;
        [SerializeField] List<GameObject> instanceConds = new List<GameObject>();
        /// <summary>
        /// Instance conditions are handled under both values; GlobalAndInstance adds the global
        /// sets.
        /// </summary>
        public enum CondsToSave { GlobalAndInstance, InstanceOnly }
        [SerializeField] CondsToSave condsToSaveType = CondsToSave.InstanceOnly;
        [Header("Read Only")]
        [SerializeField] List<GlobalLevelConditions> globalConds = new List<GlobalLevelConditions>();
        #endregion
        protected override void OnEnable()
    {
            base.OnEnable();
            inst = this;
            // Global capture and recovery iterate this list, so they only see the static global
            // sets once OnEnable has run.
            globalConds = GlobalLevelConditions.globalconds;
            foreach (var item in GlobalLevelConditions.globalconds)
            {
                item.ReSet();
            }

        }
        protected override void Reset()
    {
            base.Reset();
            // The custom identifier makes GetKey return LevelConditions, the entry SimpleSaver
            // stores this state under.
            key.idType = StringGuid.IDType.Custom;
            key.uniqueIdentifier = "LevelConditions";
        }
        public override object CaptureState()
        {
            Dictionary<string, object> state = GetNewDataStruct();

            //Collection At SceneConditionsLevel
            List<Condition> dataToSave = new List<Condition>();
            if (condsToSaveType == CondsToSave.GlobalAndInstance || condsToSaveType == CondsToSave.InstanceOnly)
            {
                

                //collect instane data
                foreach (var item in instanceConds)
                {
                    var iSource = item.GetComponent<IConditionsSource>();
                    // GetCondsFromSource returns null when the GameObject has no IConditionsSource
                    // or the source has no holder, and then nothing is written. A source named
                    // Door is stored as instanceCondsKey_Door, and two sources with one name share
                    // that entry, with the later one winning.
                    dataToSave = GetCondsFromSource(iSource);
                    if (dataToSave != null)
                        state[$"{instanceCondsKey}_{iSource.GetIdnetifierName()}"] = dataToSave;
                }
            }


            if (condsToSaveType == CondsToSave.GlobalAndInstance)
            {
                ////Collecition At MainConditionLevel

                //collect global data
                foreach (var item in globalConds)
                {
                    if (item == null) continue;
                    dataToSave = item.conditions;
                    // Example: a global set named Main is stored as globalCondsKey_Main.
                    state[$"{globalcondsKey}_{item.GetIdnetifierName()}"] = dataToSave;
                }

            }

            return state;
        }

        public override void RecoverState(object data)
        {
            Dictionary<string, object> state = GetState(data);

            if (condsToSaveType == CondsToSave.GlobalAndInstance || condsToSaveType == CondsToSave.InstanceOnly)
            {
                //recover instance data
                foreach (var item in instanceConds)
                {
                    var iSource = item.GetComponent<IConditionsSource>();
                    string idName = $"{instanceCondsKey}_{iSource.GetIdnetifierName()}";
                    // A source with no saved entry keeps its current conditions.
                    if (state.ContainsKey(idName))
                    {
                        object value = state[idName];
                        WriteConditionsToSource(value,iSource);
                    }
                }
            }
            ////Write Global Conditions
            if (condsToSaveType == CondsToSave.GlobalAndInstance)
            {
                //recover global data
                foreach (var item in globalConds)
                {
                    if (item == null) continue;
                    string idName = $"{globalcondsKey}_{item.GetIdnetifierName()}";
                    if (state.ContainsKey(idName))
                    {
                        object value = state[idName];
                        WriteConditionsToSource(value, item);
                    }
                }
            }
        }

        void WriteConditionsToSource(object o, IConditionsSource iSource)
        {
            if (iSource == null) return;
            // The stored value becomes a condition list, and each condition goes to
            // ModifyCondition in turn; a null source does nothing.
            var conds = FileSaver.JToObject<List<Condition>>(o);
            foreach (var cond in conds)
            {
                iSource.GetConditionsSource().ModifyCondition(cond);
            }
        }
        List<Condition> GetCondsFromSource(IConditionsSource iSource)
        {
            if (iSource == null) return null;
            var src = iSource.GetConditionsSource();
            if (src == null) return null;
            return src.conditions;
        }
    
    }
}
