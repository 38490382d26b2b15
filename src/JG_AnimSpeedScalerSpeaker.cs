/*
 * Broadcasts a message asset, together with the scaler data configured for it here, to every
 * enabled listener; null or unlisted messages are ignored. Cancelling goes to all listeners
 * without a lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Utility;

public class JG_AnimSpeedScalerSpeaker : MonoBehaviour
{
	[SerializeField]
	private List<MessageToSlowDownData> db = new List<MessageToSlowDownData>();

	public void CallListeners(JG_AnimSpeedScalerMessage msg)
	{
		if (msg == null) { return; }
		// If a message is listed twice, only its first entry is used.
		int dataIndex = db.FindIndex(m=>m.message == msg);
		if(dataIndex == -1) { return; }
		foreach(JG_AnimSpeedScalerListener l in JG_AnimSpeedScalerListener.allListeners)
		{
			l.RecieveMessage(msg, db[dataIndex].data);
		}
	}
	public void CancelInfiniteFromListeners(JG_AnimSpeedScalerMessage msg)
	{
		foreach (JG_AnimSpeedScalerListener l in JG_AnimSpeedScalerListener.allListeners)
		{
			l.CancelInfiniteListener(msg);
		}
	}

	[System.Serializable]
	public class MessageToSlowDownData
	{
		public JG_AnimSpeedScalerMessage message;
		public JG_AnimSpeedScalerData data = new JG_AnimSpeedScalerData();
	}
}
