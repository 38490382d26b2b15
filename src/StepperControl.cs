/*
 * Turns an optional TimeStepper and an optional DistanceStepper on or off together. Start sets
 * them from startActivity, and later PlayEffect or StopEffect calls switch them.
 */
using JG_Lib.Utility;
using UnityEngine;

public class StepperControl : MonoBehaviour
{
    [SerializeField] TimeStepper timeStepper;//can return null
    [SerializeField] DistanceStepper distanceStepper;
    [SerializeField] bool startActivity = false;


    private void Reset()
    {
        // Reset fills both references from this object's components; either one may stay null,
        // which the checks below allow.
        timeStepper = GetComponent<TimeStepper>();
        distanceStepper = GetComponent<DistanceStepper>();
    }
    private void Start()
    {
        // Start always applies one state, so whatever enabled state the steppers had in the scene
        // is replaced.
        if (startActivity)
        {
            PlayEffect();
        }
        else
        {
            StopEffect();
        }
    }
    public void PlayEffect()
    {
        if (timeStepper)
        {
            timeStepper.enabled = true;
        }

        if (distanceStepper)
        {
            distanceStepper.enabled = true;
        }
    }
    public void StopEffect()
    {
        if (timeStepper)
        {
            timeStepper.enabled = false;
        }

        if (distanceStepper)
        {
            distanceStepper.enabled = false;
        }
    }
}
