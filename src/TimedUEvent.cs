/*
 * Invokes e once, timeBeforeCall seconds after Start. WaitForSeconds uses scaled time, so slowed
 * or frozen time delays the call.
 */
using System.Collections;
using UnityEngine;  
using UnityEngine.Events;

public class TimedUEvent : MonoBehaviour
{
    [SerializeField]
    private float timeBeforeCall = .5f;

    public UnityEvent e;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(seconds: timeBeforeCall);

        e?.Invoke();
    }
}
