/*
 * Lerp timing used by JG_TimeScaler for entering and leaving a scale; a lerpDur of 0 or less makes
 * the scale jump instantly.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class JG_ScalerLerpSettings
{
    [Tooltip("How long in seconds it takes to reach the target scale")] public float lerpDur;

    public Ease ease = Ease.InOutSine;
}
