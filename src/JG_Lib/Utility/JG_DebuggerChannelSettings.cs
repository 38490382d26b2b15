/*
 * On Awake registers this channel with the debugger, or updates the level of an existing one; an
 * empty name skips it.
 */
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	public class JG_DebuggerChannelSettings : MonoBehaviour
	{
		[SerializeField] JG_Debugger.JG_DebuggerChannel newChannel = new JG_Debugger.JG_DebuggerChannel();
		void Awake()
		{
			if (string.IsNullOrEmpty(this.newChannel.channel))
			{
				return;
			}
			JG_Debugger.instance.AddChannel(this.newChannel);
		}
	}
}
