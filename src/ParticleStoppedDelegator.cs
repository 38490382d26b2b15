/*
 * Raises an event carrying this object's ParticleSystem whenever Unity reports that the system has
 * stopped.
 */
using UnityEngine;
using JG_Lib.Utility;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleStoppedDelegator : MonoBehaviour
{
    public UnityPSEvent onPSStopped;
    void OnParticleSystemStopped()
    {
        onPSStopped?.Invoke(GetComponent<ParticleSystem>());
    }
}
