/*
 * Inspector-facing front end to JG_TimeScaler.instance. Named presets are looked up by key and
 * pushed as queued time changes, optionally after clearing the queue. A JG_TimeScaler must already
 * have been enabled so that instance is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class JG_TimeScalerApplier : MonoBehaviour
{
    [Serializable]
    public class TimeScalerApplierData
    {
        [Tooltip("Key used to find the target scale")]
        public string key = "Default";

        /// <summary>
        /// The inspector limits targetScale to 0–1, so presets only slow or freeze time.
        /// </summary>
        [Tooltip("the scale we want to reach")][Range(0, 1)]
        public float targetScale;

        [Tooltip("How long should we stay on this target timeScale")] [SerializeField]
        private float durMilliSecs = 100;

        [Tooltip("the settings used to reach target time scale")]
        public JG_ScalerLerpSettings entryLerp;

        [Tooltip("the settings used to exit from target scale to normal time scale")]
        public JG_ScalerLerpSettings outroLerp;

        [Tooltip("Cancels all other changes and plays this one, otherwise this one gets in a queue")]
        public bool clearOtherChanges;

        public float GetDurMS => durMilliSecs;
    }

    /// <summary>
    /// Starts with one "Default" preset that, if left unchanged, freezes time for 100 ms.
    /// </summary>
    public List<TimeScalerApplierData> scalers = new List<TimeScalerApplierData>
    {
        new TimeScalerApplierData
        {
            key = "Default"
        }
    };

    public void ClearTimeScale()
    {
        JG_TimeScaler.instance.ClearAllTimeChanges();
    }

    /// <summary>
    /// Only the first preset whose key matches is applied; null, empty or unknown keys change
    /// nothing. With clearOtherChanges, the queue and any running change are dropped and the scale
    /// is reset before this preset is queued.
    /// </summary>
    public void ApplyTimeScale(string scalerKey)
    {
        if (string.IsNullOrEmpty(value: scalerKey))
            return;

        foreach (var scaleApplierData in scalers)
        {
            if (scaleApplierData.key != scalerKey)
                continue;

            // apply our changes
            if (scaleApplierData.clearOtherChanges)
                JG_TimeScaler.instance.ClearAllTimeChanges();

            JG_TimeScaler.instance.PushTimeChange(targetScale: scaleApplierData.targetScale,
                durMS: scaleApplierData.GetDurMS, entryLerp: scaleApplierData.entryLerp,
                outroLerp: scaleApplierData.outroLerp);

            // exit once found
            return;
        }
    }
    
    
    /// <summary>
    /// Queues a full freeze at scale 0, with instant entry and exit, lasting durMS milliseconds.
    /// </summary>
    public void ApplyFreezeForDur(float durMS)
    {
        JG_TimeScaler.instance.PushTimeChange(0, durMS);
    }
}
