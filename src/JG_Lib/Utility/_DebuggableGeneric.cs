using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JG_Lib.Utility;

namespace JG_Lib.Utility
{
	// Debug able Switchers :O
	#region _DebuggableGeneric
	public abstract class _DebuggableGeneric : MonoBehaviour
	{
		#region  Fields
		public JG_Debugger._DebugLevel level = JG_Debugger._DebugLevel.Info;
		public string channel = "Default";
		#endregion
		// Basics
		#region Unity API
		protected virtual void Start()
		{
			// Registers so this object is told whenever the debugger's level changes.
			if (system)
			{
				system.Add(this);
			}
		}

		bool isQuitting = false;

		protected virtual void OnDestroy()
		{
			if (isQuitting)
				return;

			// Checks cachedInstance instead of going through the system property.
			if (Singleton<JG_Debugger>.cachedInstance)
			{
				system.Remove(this);
			}
		}

		void OnApplicationQuit()
		{
			isQuitting = true;
		}
		#endregion

		JG_Debugger system
		{
			get
			{
				return  Singleton<JG_Debugger>.instance;
			}
		}

		// sets active with extra checks from activity level
		public void SetStateTo(JG_Debugger._DebugLevel systemState)
		{
			// systemState is not used. Activity comes from CanLog with this object's own channel
			// and level.
			bool state;
			UnityEngine.Color c;
			state = JG_Debugger.CanLog(out c,this.channel,this.level);
			SetStateTo(state);
		}

		// THE IDNEA SHOULD BE TO ONLY IMPLEMENT IT! resutlign behaviors will be nicely catered by the shit i wrote in debug utility system
		protected abstract void SetStateTo(bool activity);
	}
	#endregion

	// A GameObject in inspector basically 
	#region _GoDebuggable
	public class _GoDebuggable : _DebuggableGeneric
	{
		/// <summary>
		/// Receives true when this object's channel and level would currently log.
		/// </summary>
		protected override void SetStateTo(bool activity)
		{
			if (!this.gameObject)
			{
				return;
			}
			this.gameObject.SetActive(activity);
		}
	}
	#endregion
	// Text Objects 
	#region _TextDebuggable
	public class _TextDebuggable : _DebuggableGeneric
	{
		[SerializeField] Text[] texts = new Text[0];
		[SerializeField] TMPro.TextMeshProUGUI[] tmpTexts = new TMPro.TextMeshProUGUI[0];

		protected override void SetStateTo(bool activity)
		{
			foreach (var text in texts)
			{
				if (text)
				{
					text.enabled = activity;
				}
			}
			foreach (var tmpText in tmpTexts)
			{
				if (tmpText)
				{
					tmpText.enabled = activity;
				}
			}
		}
	}
	#endregion
}
