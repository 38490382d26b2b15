/*
 * Plays an AnimationCurve over a set duration by advancing a normalized point from 0 to past 1.
 * Each tick reports the point and the curve value to onUpdate; at the end it calls onCompleted
 * once and destroys itself. Ticks come from Update or FixedUpdate, depending on isFixed, which
 * ApplyCurveBehaviorOn sets before starting.
 */
using System;
using JG_Lib;
using UnityEngine;

public class JG_NormalizedAnimCurveUpdator : MonoBehaviour
{
    [Header("Read Only")] [SerializeField]
    private float dur;

    [Header("Editor Helper")] [SerializeField]
    private AnimationCurve testCurve = new AnimationCurve();

    [SerializeField]
    private float testDur = .5f;

    [SerializeField]
    private AnimationCurve curve = new AnimationCurve();

    private Action onCompleted;

    private Action<float, float> onUpdate;

    private float curvePoint;

    /// <summary>
    /// autoCleanup stays true except after RequestTestCurve, so inspector tests keep the component
    /// alive for reuse.
    /// </summary>
    private bool isFixed, autoCleanup = true;

    private void Update()
    {
        if (isFixed) return;

        InternalCurveUpdate();
    }

    private void FixedUpdate()
    {
        if (!isFixed) return;

        InternalCurveUpdate();
    }

    public void RequestTestCurve()
    {
        autoCleanup = false;
        ApplyCurveBehavior(dur: testDur, curve: testCurve, onUpdate: null, onCompleted: null);
    }

    public static JG_NormalizedAnimCurveUpdator ApplyCurveBehaviorOn(GameObject go, bool isFixed, float dur,
        AnimationCurve curve, Action<float, float> onUpdate, Action onCompleted)
    {
        var jG_NormalizedAnimCurveUpdator = go.AddComponent<JG_NormalizedAnimCurveUpdator>();
        jG_NormalizedAnimCurveUpdator.isFixed = isFixed;
        jG_NormalizedAnimCurveUpdator.ApplyCurveBehavior(dur: dur, curve: curve, onUpdate: onUpdate,
            onCompleted: onCompleted);
        return jG_NormalizedAnimCurveUpdator;
    }

    public void ApplyCurveBehavior(float dur, AnimationCurve curve, Action<float, float> onUpdate,
        Action onCompleted)
    {
        this.dur = dur;
        this.curve = curve;
        this.onUpdate = onUpdate;
        this.onCompleted = onCompleted;
        curvePoint = 0.0f;
    }

    private void InternalCurveUpdate()
    {
        // A zero duration marks the component idle, both before the first ApplyCurveBehavior and
        // after completion.
        if (Mathf.Approximately(a: dur, b: 0.0f))
            return;
        var num1 = curve.Evaluate(time: curvePoint);
        if (curvePoint > 1.0)
        {
            var action = onCompleted;
            if (action != null)
                action();
            // Clearing dur and the callbacks turns later ticks into no-ops when autoCleanup keeps
            // the component alive.
            dur = 0.0f;
            curvePoint = 0.0f;
            onCompleted = null;
            onUpdate = null;
            if (!autoCleanup) return;
            Destroy(obj: this);
        }
        else
        {
            var action = onUpdate;
            if (action != null)
                action(arg1: curvePoint, arg2: num1);
            var num2 = isFixed ? Time.fixedDeltaTime : Time.deltaTime;
            // Example: dur 0.5 at 60 fps adds about 0.033 per frame, so the curve finishes in
            // roughly 30 frames.
            curvePoint += num2 / dur;
        }
    }

    /// <summary>
    /// Destroys the component even when autoCleanup is false, and calls onCompleted only when asked
    /// to.
    /// </summary>
    public void Die(bool callOnCompleted = false)
    {
        if (callOnCompleted)
        {
            var action = onCompleted;
            if (action != null)
                action();
        }

        Destroy(obj: this);
    }
}
