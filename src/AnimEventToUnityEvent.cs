/*
 * Receives animation event calls by name. PlayAudio invokes every paired UnityEvent whose key
 * matches the event string and logs the string when nothing matched; the other event methods do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using JG_Lib;
using UnityEngine.Events;
using DG.Tweening;
public class AnimEventToUnityEvent : MonoBehaviour
{
	public List<StringUnityEventPair> events = new List<StringUnityEventPair>();
	public List<StringUnityEventPairSimple> eventsSimple = new List<StringUnityEventPairSimple>();

	public void Shoot()
	{
	}

	public void Hit()
	{
	}

	public void FootL()
	{
	}

	public void FootR()
	{
	}

	public void PlayAudio(string e)
	{
		bool somethingWasDone = false;
		foreach(var p in events)
		{
			if (p.e.Contains(e))
			{
				p.u?.Invoke();
				somethingWasDone = true;
			}
		}
		foreach (var p in eventsSimple)
		{
			// Simple pairs need an exact string match.
			if (p.e == e)
			{
				p.u?.Invoke();
				somethingWasDone = true;
			}
		}
		if (!somethingWasDone)
		{
			Debug.Log("Play Audio " + e);
		}
	}
}
