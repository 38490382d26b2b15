/*
 * Hides a unit that starts asleep and fades it with its awake state. Start subscribes to the
 * controller's awake event. For a start-sleeping unit, it then keeps the transparency faded out
 * each frame until the unit wakes, and afterwards hides the renderers while recording their
 * enabled states. Update waits until the unit is awake, is not sleeping by animation tag and has
 * had its renderers hidden. It then counts time and restores the recorded states once reEnableTime
 * is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Utility;
using JG_Lib.Characters;

public class AI_ExtTransperableSleepHelper : MonoBehaviour
{
	[SerializeField] private bool autoFadeOutOnStartSleep = true;
	[SerializeField] private bool controlFadeBySleep = true;
	[Header("Transperancy")]
	[SerializeField] private ExtTransperable transperable;
	[SerializeField] private List<Renderer> rends { get => transperable.GetRends; }
	[SerializeField] private UnitController controller;
	[Header("Activity")]
	[SerializeField] private bool disableRends = true;
	[Tooltip("Auto ReEnable if time is > 0")]
	[SerializeField] private float reEnableTime = 0.1f;
	private float reEnableCounter;
	/// <summary>
	/// Enabled flags of rends in the same order, so TryReEnable can restore each renderer by index.
	/// </summary>
	private List<bool> oldStates = new List<bool>();

	private bool wasDisabled;

	private void Reset()
	{
		transperable = GetComponentInChildren<ExtTransperable>();
		controller = GetComponentInChildren<UnitController>();
	}

	IEnumerator Start()
	{
		controller.E_OnAwakeStateUpdated += OnAwakeStateUpdated; 
		if (autoFadeOutOnStartSleep && controller.startSleeping)
		{
			transperable.InstFadeOut();
			// The first yield lets a frame pass before the awake check, and fading again every
			// frame holds the unit invisible for as long as it sleeps.
			yield return 0;
			while (!controller.isAwake)
			{
				transperable.InstFadeOut();
				yield return 0;
			}
		}
		ProcessActivity(controller);
	}

	private void Update()
	{
		if (!controller.isAwake) { return; }
		if (controller.IsSleepingByAnimTag()) { return; }
		if (!wasDisabled) { return; }
		if(reEnableTime <= 0) { return; }
		reEnableCounter += Time.deltaTime;
		if(reEnableCounter >= reEnableTime)
		{
			TryReEnable();
		}
	}

	private void OnDestroy()
	{
		if (controller)
		{
			controller.E_OnAwakeStateUpdated -= OnAwakeStateUpdated;
		}
	}

	private void OnAwakeStateUpdated(GameObject go, bool awakeState)
	{
		if(!controlFadeBySleep) { return; }
		if (awakeState)
		{
			transperable.FadeIn();
		}
		else
		{
			transperable.FadeOut();
		}
	}

	public void ProcessActivity(UnitController controller)
	{
		if (!disableRends) { return; }
		if(!controller.startSleeping) { return; }
		wasDisabled = true; 
		foreach (Renderer r in rends)
		{
			oldStates.Add(r.enabled);
			r.enabled = false;
		}	
	}

	private void TryReEnable()
	{
		for (int i = 0; i < rends.Count; i++)
		{
			rends[i].enabled = oldStates[i];
		}

	}
}
