/*
 * Serializable container of animator state info objects, queried by state name or by info subtype.
 * Name lookups scan the list in order and compare each info's GetStateName; typed lookups filter
 * by cast, so entries of other subtypes are skipped instead of causing an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Timeline;
using JG_Lib.Utility;

namespace JG_Lib
{
    [Serializable]
    public class JG_AnimatorCollectedData
    {
        [SerializeField] protected List<JG_AnimatorStateInfo> e_Infos = new List<JG_AnimatorStateInfo>();


        /// <summary>
        /// Get-only with no initializer, so this base class reports the enum's default value.
        /// </summary>
        public virtual JG_AnimatorStateDataType infoType { get; }

        public virtual bool IsRunning(string[] animStates) => e_Infos.FindIndex(i => animStates.Contains(i.GetStateName)) != -1;

        public virtual void Add(JG_AnimatorStateInfo info) => e_Infos.Add(info);

        public virtual void Remove(JG_AnimatorStateInfo info) => e_Infos.Remove(info);

        public virtual void AddInfos(List<JG_AnimatorStateInfo> infos) => e_Infos.AddList(infos);

        public bool HasStateInfo(string animStateName) => e_Infos.FindIndex(s => s.GetStateName == animStateName) != -1;

        public JG_AnimatorStateInfo GetFirstStateInfo()
        {
            if (e_Infos.Count > 0)
            {
                return e_Infos[0];
            }
            return null;
        }

        public JG_AnimatorStateInfo GetStateInfo(string animStateName) => e_Infos.Find(s => s.GetStateName == animStateName);

        public List<JG_AnimatorStateInfo> GetStatesInfos(string[] animNames) => e_Infos.FindAll(i => animNames.Contains(i.GetStateName));

        /// <summary>
        /// Returns the backing list itself, so a caller that changes it changes this object's
        /// contents.
        /// </summary>
        public List<JG_AnimatorStateInfo> GetPlainInfos() => e_Infos;
        /// <summary>
        /// Returns null both when no state has the name and when the first match is not a T.
        /// </summary>
        public T GetStateInfo<T>(string animStateName) where T : JG_AnimatorStateInfo => GetStateInfo(animStateName) as T;

        public List<T> GetStatesInfos<T>(string[] animStatesNames) where T : JG_AnimatorStateInfo => GetStatesInfos(animStatesNames).OfType<T>().ToList();

        public List<T> GetStatesInfos<T>() where T : JG_AnimatorStateInfo => e_Infos.OfType<T>().ToList();
    }
}
