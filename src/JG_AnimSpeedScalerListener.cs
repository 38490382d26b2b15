/*
 * Receives speed-scaler messages broadcast through the static allListeners registry, which holds
 * enabled listeners. A message in this listener's list pushes its data to the scaler or cancels
 * the scaler's infinite wait.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Utility;

public class JG_AnimSpeedScalerListener : MonoBehaviour
{
	[SerializeField] private List<JG_AnimSpeedScalerMessage> messagesToListenTo = new List<JG_AnimSpeedScalerMessage>();
	[SerializeField] private JG_AnimSpeedScaler scaler;
	
	private void OnEnable()
	{
		allListeners.Add(this);
	}

	private void OnDisable()
	{
		allListeners.Remove(this);
	}

	public void RecieveMessage(JG_AnimSpeedScalerMessage message, JG_AnimSpeedScalerData data)
	{
		if (!messagesToListenTo.Contains(message)) return;
		scaler.PushChange(data);
	}

	public void CancelInfiniteListener(JG_AnimSpeedScalerMessage message)
	{
		if (!messagesToListenTo.Contains(message)) return;
		scaler.CancelInfiniteWait();
	}

	/// <summary>
	/// Static, so it is shared by every instance; entries are added in OnEnable and removed in
	/// OnDisable.
	/// </summary>
	public static List<JG_AnimSpeedScalerListener> allListeners = new List<JG_AnimSpeedScalerListener>();
}
