/*
 * Lets other code raise an event that passes this GameObject as finished.
 */
using System;
using UnityEngine;

public class WaveListener : MonoBehaviour
{
    public event Action<GameObject> E_OnAssignAsFinished;
    public void AssignAsFinished()
    {
        E_OnAssignAsFinished?.Invoke(gameObject);
    }
}
