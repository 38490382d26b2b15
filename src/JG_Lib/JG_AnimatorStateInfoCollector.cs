/*
 * A component that keeps, for each state data type, two collected-data entries: one holding every
 * state info found on the Animator, one holding the infos currently running. Initialization, run
 * when enabled or lazily by any query, fills the all-list and adds an empty running entry for each
 * enum value. AddStateInfo and RemoveStateInfo then keep the running entries, a flat running list
 * and a running-name list in step. Queries choose the running or all list with a flag and index it
 * by casting the enum to int, which depends on entries having been added in enum value order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib
{
    public class JG_AnimatorStateInfoCollector : MonoBehaviour
    {
        /// <summary>
        /// May be left unassigned; the animator property looks it up on first use.
        /// </summary>
        [Tooltip("Leave Empty, and we'll use GetComponent")] [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Flat list of running infos, kept without duplicates, used by the
        /// GetRunningAnimatorStateInfo methods.
        /// </summary>
        [Header("Read Only")] [SerializeField] private List<JG_AnimatorStateInfo> runningAnimStates = new List<JG_AnimatorStateInfo>();
        [SerializeField] private List<string> runningAnimStatesNames = new List<string>();
        [SerializeField] private List<JG_AnimatorCollectedData> runningData = new List<JG_AnimatorCollectedData>();
        [SerializeField] private List<JG_AnimatorCollectedData> allData = new List<JG_AnimatorCollectedData>();
        [SerializeField] private bool isInitialized;

        public bool IsInitialized => isInitialized;

        /// <summary>
        /// Falls back to GetComponent on the same GameObject and caches the result; Unity's bool
        /// test also treats a destroyed Animator as missing.
        /// </summary>
        private Animator animator
        {
            get
            {
                if (!m_animator)
                {
                    m_animator = GetComponent<Animator>();
                }
                return m_animator;
            }
        }

        private void OnEnable()
        {
            InitializeCollector();
        }

        /// <summary>
        /// Drops the collected entries and clears the flag, so the next OnEnable or query rebuilds
        /// them from the Animator.
        /// </summary>
        private void OnDisable()
        {
            isInitialized = false;
            runningData = new List<JG_AnimatorCollectedData>();
            allData = new List<JG_AnimatorCollectedData>();
        }

        /// <summary>
        /// The flag must be cleared first; otherwise InitializeCollector returns at once.
        /// </summary>
        public void ForceReInitialize()
        {
            isInitialized = false;
            runningData = new List<JG_AnimatorCollectedData>();
            allData = new List<JG_AnimatorCollectedData>();
            InitializeCollector();
        }

        public bool HasAnimatorStateInfo(string stateName, bool isRunning = false)
        {
            InitializeCollector();
            // Each query calls InitializeCollector first, so querying before OnEnable still builds
            // the lists.
            var targetData = isRunning ? runningData : allData;
            return targetData.FindIndex(t => t.HasStateInfo(stateName)) != -1;
        }

        /// <summary>
        /// Scans entries in enum order and returns the first info with the name, or null.
        /// </summary>
        public JG_AnimatorStateInfo GetAnimatorStateInfo(bool isRunning, string animStateName)
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            foreach (var animStateInfo in targetData)
            {
                var info = animStateInfo.GetStateInfo(animStateName);
                if (info != null) return info;
            }
            return null;
        }

        public T GetAnimatorStateInfo<T>(bool isRunning, string animStateName) where T : JG_AnimatorStateInfo
        {
            return GetAnimatorStateInfo(isRunning, animStateName) as T;
        }

        /// <summary>
        /// Indexes directly by the enum's integer value; a value with no entry throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public T GetAnimatorStateInfo<T>(JG_AnimatorStateDataType infoType, bool isRunning, string animStateName)
            where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            var data = targetData[(int)infoType];
            return data.GetStateInfo<T>(animStateName);
        }

        public List<T> GetAnimatorStatesInfos<T>(JG_AnimatorStateDataType dataType, bool isRunning)
            where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            var data = targetData[(int)dataType];
            return data.GetStatesInfos<T>();
        }
        
        /// <summary>
        /// Concatenates every entry's infos in enum order into a new list.
        /// </summary>
        public List<JG_AnimatorStateInfo> GetAnimatorStateInfoAll(bool isRunning)
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            List<JG_AnimatorStateInfo> info = new List<JG_AnimatorStateInfo>();
            foreach (var animStateInfo in targetData)
            {
                info.AddList(animStateInfo.GetPlainInfos());
            }
            return info;
        }

        public List<T> GetAnimatorStatesInfos<T>(bool isRunning, params string[] animStatesNames)
            where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            List<T> result = new List<T>();
            foreach (var animStateInfo in targetData)
            {
                result.AddList(animStateInfo.GetStatesInfos<T>(animStatesNames));
            }
            return result;
        }

        public List<T> GetAnimatorStatesInfos<T>(JG_AnimatorStateDataType infoType, bool isRunning,
            params string[] animStatesNames) where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            var dataType = targetData[(int)infoType];
            return dataType.GetStatesInfos<T>(animStatesNames);
        }

        /// <summary>
        /// Returns the first info in the Tag entry, or null when that entry is empty or its first
        /// info is not a JG_AnimatorTagBase.
        /// </summary>
        public JG_AnimatorTagBase GetAnimatorStateInfoOfTag(bool isRunning = true, params string[] tagsToFind)
        {
            InitializeCollector();
            var targetData = isRunning ? runningData : allData;
            var tagsData = targetData[(int)JG_AnimatorStateDataType.Tag];
            return tagsData.GetFirstStateInfo() as JG_AnimatorTagBase;
        }
        public bool IsAnimatorTagRunning(params string[] tagsToFind)
        {
            List<JG_AnimatorTagBase> useless = new List<JG_AnimatorTagBase>();
            return IsAnimatorTagRunning(ref useless,false, tagsToFind);
        }
        /// <summary>
        /// With returnsSucesses true, successTags is replaced by every running tag info whose
        /// HasTag accepts tags. Otherwise the caller's list is cleared and the loop stops at the
        /// first match, leaving the list empty.
        /// </summary>
        public bool IsAnimatorTagRunning(ref List<JG_AnimatorTagBase> successTags, bool returnsSucesses = false, params string[] tags)
        {
            InitializeCollector();
            var tagsData = runningData[(int) JG_AnimatorStateDataType.Tag];
            if (returnsSucesses)
            {
                successTags = tagsData.GetStatesInfos<JG_AnimatorTagBase>().FindAll(t=> t.HasTag(tags));
                return successTags.Count > 0;
            }
            successTags.Clear();
            var animatorTags = tagsData.GetStatesInfos<JG_AnimatorTagBase>();
            int result = -1;
            for (int i = 0 ;i <animatorTags.Count; i++)
            {
                if (animatorTags[i].HasTag(tags)) {result = i; break;}
            }
            return result != -1;
        }

        /// <summary>
        /// Reads the running-name list, so it reflects only states added through AddStateInfo and
        /// not yet removed.
        /// </summary>
        public bool IsAnimatorStateRunning(params string[] animStates)
        {
            InitializeCollector();
            return runningAnimStatesNames.Any(runningAnimState => animStates.Contains(runningAnimState));
        }

        /// <summary>
        /// Runs once until the flag is reset. For each enum value it fetches the Animator's state
        /// infos of that type through GetAnimatorStatesInfosAll, calling TouchState on each, and
        /// stores them in a new all-list entry. It also adds a separate empty running entry, so
        /// running data starts empty and fills only through AddStateInfo.
        /// </summary>
        public void InitializeCollector()
        {
            if (isInitialized) return;
            // Set before the loop, so a nested call during collection returns at once instead of
            // clearing the lists again.
            isInitialized = true;
            runningData.Clear();
            allData.Clear();
            runningAnimStates.Clear();
            runningAnimStatesNames.Clear();
            foreach (var enumChekedValue in Extentions.GetEnumValues<JG_AnimatorStateDataType>())
            {
                var data = animator.GetAnimatorStatesInfosAll<JG_AnimatorStateInfo>(enumChekedValue,
                    foundInfo => foundInfo.TouchState());
                var animStateData = GetData(enumChekedValue);
                animStateData.AddInfos(data);
                allData.Add(animStateData);
                // A second GetData call gives the running list its own object, so adding running
                // infos never changes the all-list entry.
                animStateData = GetData(enumChekedValue);
                runningData.Add(animStateData);
            }
        }

        /// <summary>
        /// Adds to the typed running entry on every call, so a repeated add appears twice there,
        /// but to the flat list and the name list only once. An empty name logs a warning and is
        /// still recorded.
        /// </summary>
        public void AddStateInfo(JG_AnimatorStateInfo info, JG_AnimatorStateDataType infoType)
        {
            InitializeCollector();
            runningData[(int) infoType].Add(info);
            if (!runningAnimStates.Contains(info))
            {
                runningAnimStates.Add(info);
            }
            if (runningAnimStatesNames.Contains(info.GetStateName)) return;
            if (string.IsNullOrEmpty(info.GetStateName))
            {
                Debug.LogWarning("There is an animator state that was not initialized properly,please open the animator now, look at which states are running on " + name + " then stop the game, and click on the animator states that were running then save, then reopen the game hint :type of state is : " + info.GetType().Name,gameObject);
            }
            runningAnimStatesNames.Add(info.GetStateName);
        }

        /// <summary>
        /// Does not call InitializeCollector, so calling it before initialization indexes an empty
        /// list and throws. The name is removed even if another running info with the same name
        /// remains.
        /// </summary>
        public void RemoveStateInfo(JG_AnimatorStateInfo info,JG_AnimatorStateDataType infoType)
        {
         
            runningData[(int) infoType].Remove(info);
            if (runningAnimStates.Contains(info))
            {
                runningAnimStates.Remove(info);
            }
            
            if (!runningAnimStatesNames.Contains(info.GetStateName))
                return;
            runningAnimStatesNames.Remove(info.GetStateName);
        }
        
        /// <summary>
        /// Returns the first running info that is a T on the given layer, in the order the infos
        /// were added; -1 accepts any layer.
        /// </summary>
        public T GetRunningAnimatorStateInfo<T>(int layerIndex = -1) where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            if (runningAnimStates.Count == 0) return null;
            foreach (var animatorStateInfo in runningAnimStates)
            {
                if (animatorStateInfo is T tAnimatorState && tAnimatorState != null)
                {
                    if(layerIndex == -1 || layerIndex == tAnimatorState.GetLayerIndex)
                        return tAnimatorState;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Same filter as above, but collects every match into a new list.
        /// </summary>
        public List<T> GetRunningAnimatorStateInfoAll<T>(int layerIndex = -1) where T : JG_AnimatorStateInfo
        {
            InitializeCollector();
            if (runningAnimStates.Count == 0) return new List<T>();
            List<T> states = new List<T>();
            foreach (var animatorStateInfo in runningAnimStates)
            {
                if (animatorStateInfo is T tAnimatorState && tAnimatorState != null)
                {
                    if (layerIndex == -1 || layerIndex == tAnimatorState.GetLayerIndex)
                        states.Add(tAnimatorState);
                }
            }
            return states;
        }

        
        /// <summary>
        /// Returns a new empty container on every call, whatever type is passed.
        /// </summary>
        private JG_AnimatorCollectedData GetData(JG_AnimatorStateDataType ofType)
        {
            return new JG_AnimatorCollectedData();
        }
    }
}
