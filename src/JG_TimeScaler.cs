/*
 * Runs queued time-scale changes one at a time. PushTimeChange enqueues settings, and a coroutine
 * started in OnEnable takes the front entry, eases Time.timeScale to its target, holds for its
 * duration, then eases back to defTimeScale before taking the next one. ClearAllTimeChanges
 * empties the queue, drops the active change, resets the scale and restarts the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[Serializable]
public struct JG_TimeScalerSettings
{
    /// <summary>
    /// Seconds form of durMS, set only by the constructor; for example, 250 ms gives 0.25.
    /// </summary>
    [NonSerialized]
    public float durInS;


    [Tooltip("the settings used to reach target time scale")]
    public JG_ScalerLerpSettings entryLerp;

    [Tooltip("the settings used to exit from target scale to normal time scale")]
    public JG_ScalerLerpSettings outroLerp;

    [Tooltip("how long do we stay in the target scale")] [SerializeField]
    private float durMS;

    public float targetScale;
    public bool isRunning;


    /// <summary>
    /// A duration of -1 means the target scale is held until the changes are cleared.
    /// </summary>
    public bool IsInfinite => Mathf.Approximately(a: durMS, b: -1) || Mathf.Approximately(a: durInS, b: -1);

    /// <summary>
    /// Entries that are neither infinite nor positive, such as durMS 0, are dropped by the update
    /// loop without changing the scale.
    /// </summary>
    public bool IsValid()
    {
        if (IsInfinite)
            return true;

        if (durMS > 0)
            return true;

        return false;
    }

    public JG_TimeScalerSettings(float durMS, bool isRunning, float targetScale, JG_ScalerLerpSettings entryLerp, 
        JG_ScalerLerpSettings outroLerp)
    {
        // Null lerp settings become defaults with lerpDur 0, so both transitions are instant.
        if (entryLerp == null)
            entryLerp = new JG_ScalerLerpSettings();

        if (outroLerp == null)
            outroLerp = new JG_ScalerLerpSettings();

        this.entryLerp = entryLerp;
        this.outroLerp = outroLerp;
        this.durMS = durMS;
        this.isRunning = isRunning;
        this.targetScale = targetScale;

        durInS = durMS / 1000f;
    }
}

public class JG_TimeScaler : MonoBehaviour
{
    public static JG_TimeScaler instance;

    [SerializeField] private float defTimeScale = 1;

    [Header("Read Only")] [SerializeField] protected List<JG_TimeScalerSettings> scalers = new();

    [SerializeField] protected JG_TimeScalerSettings activeScaler;

    [SerializeField] private float durCounter;


    protected virtual void OnEnable()
    {
        instance = this;
        StartCoroutine(TimeScalersUpdate());
    }

    protected virtual void OnDisable()
    {
        DeInitialize();
        ResetTimeScale();
    }

    protected virtual IEnumerator TimeScalersUpdate()
    {
        while (true)
        {
            // a frame wait
            yield return null;

            if (scalers.Count <= 0)
                continue;
            
            // isRunning is set before the entry lerp and cleared after the outro, so a new entry
            // waits for the whole cycle.
            if (activeScaler.isRunning)
                continue;

            // pick new scale settings
            activeScaler = scalers[0];
            scalers.RemoveAt(0);

            if (activeScaler.IsValid())
                activeScaler.isRunning = true;

            if (!activeScaler.IsValid())
                continue;

            // do the entry
            yield return StartCoroutine(LerpToTargetScale(activeScaler.entryLerp, activeScaler.targetScale));

            // exit if not infinite
            if (activeScaler.durInS > 0)
                for (var durCounter = activeScaler.durInS; durCounter > 0;
                     durCounter -= Time.unscaledDeltaTime)   // for seconds, exit while we are allowed
                    yield return null;

            // An infinite entry holds here until DeInitialize replaces activeScaler or the
            // coroutine is stopped; a timed entry has already waited durInS unscaled seconds
            // above.
            while (activeScaler.IsInfinite)   // hold while infinite
                yield return null;

            // return from entry
            yield return StartCoroutine(LerpToTargetScale(activeScaler.outroLerp, defTimeScale));

            activeScaler.isRunning = false;
        }
    }

    private IEnumerator LerpToTargetScale(JG_ScalerLerpSettings lerpSettings, float targetScale)
    {
        if (lerpSettings.lerpDur > 0)
        {
            var endValue = lerpSettings.lerpDur;
            var ease = lerpSettings.ease;

            var lerper = 0f;
            var startScale = Time.timeScale;


            // SetUpdate(true) puts the 0-to-1 factor on unscaled time, so it keeps running while
            // timeScale is 0. Each update lerps from the scale at entry, and SetTarget(this) lets
            // DeInitialize kill the tween.
            DOTween.To(() => lerper, f => lerper = f, 1f, endValue).SetEase(ease).SetUpdate(true).SetTarget(this).OnUpdate(() =>
                Time.timeScale = Mathf.Lerp(startScale, targetScale, lerper));

            // Waits the same lerpDur in unscaled seconds so the loop resumes once the tween should
            // have ended.
            for (var lerpCounter = endValue;
                 lerpCounter >
                 0; lerpCounter -= Time.unscaledDeltaTime) yield return null;
        }
        else  // lerp not defined % all
        {
            Time.timeScale = targetScale;
        }
    }

    /// <summary>
    /// Example: PushTimeChange(0, 500) with no lerps freezes time on the next frame, waits 0.5
    /// unscaled seconds, then restores defTimeScale.
    /// </summary>
    public virtual void PushTimeChange(float targetScale, float durMS, JG_ScalerLerpSettings entryLerp = null, 
        JG_ScalerLerpSettings outroLerp = null)
    {
        var scaler = new JG_TimeScalerSettings(durMS: durMS, isRunning: false, targetScale: targetScale,
            entryLerp: entryLerp, outroLerp: outroLerp);
        scalers.Add(item: scaler);
    }

    public virtual void ClearAllTimeChanges()
    {
        DeInitialize();
        // in case we still have an active issue
        // we restart
        StopAllCoroutines();
        StartCoroutine(TimeScalersUpdate());
    }

    public virtual void ResetTimeScale()
    {
        Time.timeScale = defTimeScale;
    }

    protected virtual void DeInitialize()
    {
        // Kills any running lerp tween first so it cannot overwrite the reset scale on a later
        // update.
        DOTween.Kill(this);
        ResetTimeScale();
        activeScaler = new JG_TimeScalerSettings();
        activeScaler.isRunning = false;
        scalers.Clear();
    }
}
