/*
 * Fades one Light's range or intensity, chosen by controlMode, between lowVal and highVal, either
 * with DOTween tweens or instantly. Every method first kills the running tween, so only one fade
 * runs at a time and a new call starts from the light's current value. On Start it can take
 * highVal from the light and fade in from lowVal.
 */
using DG.Tweening;
using UnityEngine;

public class SimpleLightTweener : MonoBehaviour
{
    public enum ControlMode
    {
        Range,
        Intensity
    }

    [SerializeField]
    private Light l;

    [SerializeField]
    private ControlMode controlMode;

    /// <summary>
    /// When true, the highVal set in the inspector is replaced at Start by the light's current
    /// range or intensity.
    /// </summary>
    [SerializeField]
    private bool startValIsMaxVal = true;


    [SerializeField]
    private float lowVal;

    [SerializeField]
    private float highVal = 1;

    [SerializeField]
    private bool autoFadeIn = true;

    [SerializeField]
    private float fadeOutDur = .6f;

    [SerializeField]
    private float fadeInDur = .3f;

    /// <summary>
    /// Holds the running fade, or null once that fade completes or is killed.
    /// </summary>
    private Tween t;

    /// <summary>
    /// The longer of the two fades: how long a caller waits to be sure either one has ended.
    /// </summary>
    public float Dur => Mathf.Max(fadeInDur, fadeOutDur);

    private void Reset()
    {
        l = GetComponent<Light>();
    }

    private void Start()
    {
        // highVal must be read before InstFadeOut; snapping to lowVal first would capture the low
        // value as the maximum.
        if (startValIsMaxVal)
            switch (controlMode)
            {
                case ControlMode.Range:
                    highVal = l.range;
                    break;
                case ControlMode.Intensity:
                    highVal = l.intensity;
                    break;
                default:
                    // Reached only for a controlMode outside the two enum members, such as one
                    // cast from an integer.
                    Debug.LogWarning(message: "Inveistigate, missing state");
                    break;
            }

        if (autoFadeIn)
        {
            InstFadeOut();
            FadeIn();
        }
    }

    public void FadeIn()
    {
        CleanupT();

        switch (controlMode)
        {
            case ControlMode.Range:
                // The duration stays fadeInDur however close the light already is to highVal.
                // These tweens run on scaled time, so a freeze from JG_TimeScaler pauses them.
                t = DOTween.To(() => l.range, setter: f => l.range = f, endValue: highVal, duration: fadeInDur)
                    .OnComplete(() => t = null);
                break;
            case ControlMode.Intensity:
                t = DOTween.To(() => l.intensity, setter: f => l.intensity = f, endValue: highVal, duration: fadeInDur)
                    .OnComplete(() => t = null);
                break;
            default:
                Debug.LogWarning(message: "Inveistigate, missing state");
                break;
        }
    }

    public void FadeOut()
    {
        CleanupT();

        switch (controlMode)
        {
            case ControlMode.Range:
                t = DOTween.To(() => l.range, setter: f => l.range = f, endValue: lowVal, duration: fadeOutDur)
                    .OnComplete(() => t = null);
                break;
            case ControlMode.Intensity:
                t = DOTween.To(() => l.intensity, setter: f => l.intensity = f, endValue: lowVal, duration: fadeOutDur)
                    .OnComplete(() => t = null);
                break;
            default:
                Debug.LogWarning(message: "Inveistigate, missing state");
                break;
        }
    }

    public void InstFadeIn()
    {
        CleanupT();

        switch (controlMode)
        {
            case ControlMode.Range:
                l.range = highVal;
                break;
            case ControlMode.Intensity:
                l.intensity = highVal;
                break;
            default:
                Debug.LogWarning(message: "Inveistigate, missing state");
                break;
        }
    }

    public void InstFadeOut()
    {
        CleanupT();

        switch (controlMode)
        {
            case ControlMode.Range:
                l.range = lowVal;
                break;
            case ControlMode.Intensity:
                l.intensity = lowVal;
                break;
            default:
                Debug.LogWarning(message: "Inveistigate, missing state");
                break;
        }
    }

    private void CleanupT()
    {
        // Skips tweens that already completed or were killed; a completed one has already cleared
        // t in its OnComplete.
        if (t != null && t.IsActive())
        {
            t.Kill();
            t = null;
        }
    }
}
