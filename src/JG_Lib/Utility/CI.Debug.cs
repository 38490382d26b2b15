/*
 * Writes a fixed message to the Unity console at the chosen severity and finishes in the same
 * frame it starts.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
	public class P_Debug : UnitPlayable
	{
		enum MessageType { Log, Warning, Error }
		[SerializeField] MessageType messageType = MessageType.Log;

		[SerializeField] string message = "";

		public override IEnumerator Behavior()
		{
			DoDebug();
			yield break;
		}

		/// <summary>
		/// This method is public, so it can also be called outside a playable sequence. Passing
		/// gameObject as the context lets the console entry highlight this object when the entry is
		/// selected.
		/// </summary>
		public void DoDebug ()
		{
			switch (messageType)
			{
				case MessageType.Log:
					Debug.Log(message, gameObject);
					break;
				case MessageType.Warning:
					Debug.LogWarning(message, gameObject);
					break;
				case MessageType.Error:
					Debug.LogError(message, gameObject);
					break;
				default:
					break;
			}
		}
	}
}
