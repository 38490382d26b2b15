using UnityEngine;

using System;
using System.Collections.Generic;

using System.Linq;

namespace JG_Lib.Utility
{
	// This is a script made to debug stuff in scalable manner
	// Basically it will manages debugs allowing each script to decide for itself which debug channel it will listen to
	// Only levels that also listens will output debugging, rest will be ignored
	public class JG_Debugger : Singleton<JG_Debugger>
	{
		[Tooltip("Editor debug level")]
		[SerializeField] _DebugLevel eLevel = _DebugLevel.Info;
		[Tooltip("Debug level in game")]
		[SerializeField] _DebugLevel gameLevel;

		[SerializeField] List<JG_DebuggerChannel> activeChannels
			= new List<JG_DebuggerChannel>(){new JG_DebuggerChannel("Default",_DebugLevel.Info)};

		[SerializeField] KeyCode debuggingSwitch = KeyCode.P;

		[SerializeField] _DebugType _debugType = _DebugType.SameOrMore;

		[Header("Read Only")]
		[SerializeField] List<string> processedChannels = new List<string>();
		[SerializeField] List<_DebuggableGeneric> debuggables = new List<_DebuggableGeneric>();
		List<JG_FrameCounter> customFrameCounters = new List<JG_FrameCounter>();
		[SerializeField] int m_framesCount;
		public _DebugLevel activeLevel;

		#region Frames Count Infrastructure for Detecting unfinished work
		const int maxFrames = 4096;
		public static int framesCount {get; private set;}

		// To Service Different Systems that may need to know how long was last scene active, or how much time was passed till since last completion of feature
		[Serializable]
		public class JG_FrameCounter
		{
			public int frames;
			public string key = "";

			// Class Constructor
			public JG_FrameCounter()
			{
				
			}

			// Class Specific Constructor
			public JG_FrameCounter(string key,int frames)
			{
				this.key = key;
				this.frames = frames;
			}
		}

		#endregion
		#region Editor RunTime
		// Initializes Shit ... NOT DEBUGGING SPECIFIC UTILITY BUT IT IS SINGLE TON SO LETS SAY IS FINE I DONT WANA CHANGE ANYMORE
		protected override void Awake()
		{
			framesCount = 0;
			m_framesCount = framesCount;
			base.Awake();
			activeLevel = gameLevel;
		}

		// Keeps track of frames last GameObj has been active for
		void Update()
		{
			for (int i = 0; i < customFrameCounters.Count; i++)
			{
				customFrameCounters[i].frames ++;
			}
			// Wraps at maxFrames, so framesCount stays in 0..4095 and goes 4095 -> 0.
			framesCount = (framesCount + 1) % maxFrames;
			m_framesCount = framesCount;

			// Switching debugging level shit
			if (Input.GetKeyUp(debuggingSwitch))
			{
				int next = (int)activeLevel + 1;
				// Error is the highest value (4), so the key cycles None -> Info -> Important ->
				// Warning -> Error -> None.
				if (next >= System.Enum.GetValues(typeof(_DebugLevel)).Cast<int>().Max() + 1)
				{
					next = 0;
				}
				// Only activeLevel changes and listeners are re-notified. The channel levels that
				// CanLog checks stay as they are, unlike SetDebugLevel.
				SetStateTo((_DebugLevel)next);
			}
		}
		#endregion
		#region Debugger Interface Specific methods

		#region Channels
		// Set Level And Channel Of Debuggabeles
		public void SetDebugLevel(_DebugLevel level)
		{
			activeLevel = level;
			// Overwrites the level of every channel, including ones added with their own level.
			activeChannels.ForEach((c) => {c.level = level;});
			this.SetStateTo(level);
		}
		// Adds Channels
		public void AddChannel(string c)
		{
			// A duplicate name is ignored. A new channel starts at the current activeLevel with a
			// black color.
			foreach (var item in activeChannels)
			{
				if (c == item.channel)
				{
					return;
				}
			}
			activeChannels.AddToList(new JG_DebuggerChannel(c,this.activeLevel));
		}

		// This Adds New Channel To List this instead of String adds the level of specific channel
		public void AddChannel(JG_DebuggerChannel channel)
		{
			// If the name exists, only its level is replaced. The existing color is kept.
			foreach (var item in activeChannels)
			{
				if (item.channel == channel.channel)
				{
					item.level = channel.level;
					return;
				}
			}
			activeChannels.AddToList(channel);
		}

		// Basically removes specific channel idk
		public void RemoveChannel(string c)
		{
			// Removes the first channel with that name. An unknown name does nothing.
			int indx = activeChannels.FindIndex((chan) => {return chan.channel == c;});
			if (indx == -1)
			{
				return;
			}
			activeChannels.RemoveAt(indx);
		}

		// This Resets the Channels so only deafaulfs exists
		public void ResetChannels()
		{
			// Replaces the list, so custom channels and colors are lost. The new Default channel
			// takes activeLevel.
			activeChannels = new List<JG_DebuggerChannel>(){new JG_DebuggerChannel("Default",activeLevel)};
		}

		// This Clears the channels completely
		public void ClearChannels()
		{
			// With no channels, CanLog returns false for every channel, including "All" and "Any".
			activeChannels = new List<JG_DebuggerChannel>();
		}
		#endregion

		#region Registeration and Misc
		// Get Channels That Debug System Has Recievied Log Instruction from
		public string GetProcessedChannelsString()
		{
			string s = "";
			foreach (var item in processedChannels)
			{
				// Leaves a trailing comma, e.g. "Default,UI,". Returns an empty string if nothing
				// was processed.
				s += item + ",";
			}
			return s;
		}

		// Adds GameObject To those that listen to this system :| 
		public _DebugLevel Add(_DebuggableGeneric d)
		{
			// Destroyed listeners compare equal to null and are purged before the duplicate check.
			debuggables.RemoveAll((tempD) => {return tempD == null;});
			if (debuggables.Contains(d))
			{
				// None means this listener was already registered.
				return _DebugLevel.None;
			}
			else
			{
				debuggables.Add(d);
				return this.activeLevel;
			}
		}

		// Remove a a listener
		public _DebugLevel Remove(_DebuggableGeneric d)
		{
			debuggables.RemoveAll((tempD) => {return tempD == null;});
			if (debuggables.Contains(d))
			{
				debuggables.Remove(d);
				return this.activeLevel;
			}
			else
			{
				// None means this listener was not registered.
				return _DebugLevel.None;
			}
		}

		// Does what it says gets frame count for a key and basically clears it
		public int ConsumeFramesCount(string key)
		{
			// Returns the first counter with this key, or -1 if there is none. Counters are not
			// wrapped, so this is the number of frames since StartCounting.
			int index = customFrameCounters.FindIndex((c) => {return c.key == key;});
			if (index == -1)
			{
				return -1;
			}
			int val = customFrameCounters[index].frames;
			customFrameCounters.RemoveAt(index);
			return val;
		}
		public void StartCounting(string key)
		{
			// Existing keys are not checked, so repeating a key adds a second counter and Consume
			// takes the first one.
			customFrameCounters.Add(new JG_FrameCounter(key,0));
		}

		// Lets each guy know wheather or not it is active
		private void SetStateTo(_DebugLevel s)
		{
			// Listeners ignore the level passed here. Each one re-asks CanLog with its own channel
			// and level.
			this.activeLevel = s;
			debuggables.ForEach((d) => {d.SetStateTo(s);});
		}

		#endregion
		#endregion

		#region Static Debugger Utility 
		// Utils
		#region Break
		public static void Break(string channel = "Default",_DebugLevel importanceLevel = _DebugLevel.Warning)
		{
			Color resulting;
			if (!CanLog(out resulting,channel,importanceLevel))
			{
				return;
			}
			Debug.Break();
		}
		#endregion

		// Logs
		#region Log
		public static void LogError(object o,string channel = "Default"){Log(o,null,_DebugLevel.Error,channel);}
		public static void LogWarning(object o,string channel = "Default"){Log(o,null,_DebugLevel.Warning,channel);}
		public static void LogImportant(object o,string channel = "Default",_DebugLevel level = _DebugLevel.Info){Log(o,null,_DebugLevel.Important,channel);}
		public static void Log(object o,string channel = "Default",_DebugLevel level = _DebugLevel.Info){Log(o,null,level,channel);}
		#endregion
		#region Log context
		public static void LogError(object o,UnityEngine.Object context,string channel = "Default"){Log(o,context,_DebugLevel.Error,channel);}
		public static void LogWarning(object o,UnityEngine.Object context,string channel = "Default"){Log(o,context,_DebugLevel.Warning,channel);}
		public static void LogImportant(object o,UnityEngine.Object context,string channel = "Default",_DebugLevel level = _DebugLevel.Info){Log(o,context,_DebugLevel.Important,channel);}
		public static void Log(object o,UnityEngine.Object context,string channel = "Default",_DebugLevel level = _DebugLevel.Info){Log(o,context,level,channel);}
		#endregion
		#region Log with context and level param
		public static void Log(object o, UnityEngine.Object context, _DebugLevel level = _DebugLevel.Info,string channel = "Default")
		{
			// A null message is dropped before any filtering and raises no event.
			if (o == null)
			{
				return;
			}
			Color resulting;
			if (!CanLog(out resulting,channel,level))
			{
				return;
			}
			// Rich-text tags for the console. A channel left at black gives "<color=#000000>".
			string s = "<b>" + channel + " Channel :: </b>" + (o?.ToString());
			s = "<color=#" + ColorUtility.ToHtmlStringRGB(resulting) + ">" + s + "</color>";
			switch(level)
			{
				case _DebugLevel.Info:
					Debug.Log(s,context);
					break;
				case _DebugLevel.Important:
					Debug.Log(s,context);
					break;
				case _DebugLevel.Warning:
					Debug.LogWarning(s,context);
					break;
				case _DebugLevel.Error:
					Debug.LogError(s,context);
					break;
				default:
					UnityEngine.Debug.LogWarning("Undefined level investigate " + level.ToString());
					break;
			}
			// Raised only for messages that passed CanLog and whose text is not empty.
			if (Singleton<JG_Debugger>.cachedInstance && !string.IsNullOrEmpty(o.ToString()))
			{
				cachedInstance.onLoggedMessage?.Invoke(o.ToString());
			}

		}
		public event Action<string> onLoggedMessage;
		#endregion
		#endregion
		#region LogSphere
		public static GameObject LogSphere(Vector3 pos,Color col,float rad,string channel = "Default",_DebugLevel level = _DebugLevel.Info)
		{
			Color resulting;
			if (!CanLog(out resulting,channel,level))
			{
				return null;
			}
			return pos.LogSphere(col,rad);
		}
		public static GameObject LogSphere(Vector3 pos,Color col,string channel = "Default",_DebugLevel level = _DebugLevel.Info)
		{
			Color resulting;
			if (!CanLog(out resulting,channel,level))
			{
				return null;
			}
			return pos.LogSphere(col);
		}
		#endregion

		#region Main Method

		/// <summary>
		/// Returns false when there is no debugger instance. Color stays black on every false
		/// return.
		/// </summary>
		public static bool CanLog(out Color color,string channel = "Default",_DebugLevel level = _DebugLevel.Info)
		{
			// Assign here since method has multiple return points
			color = Color.black;
			if (!Singleton<JG_Debugger>.cachedInstance)
			{
				return false;
			}
			// Add this channel to internal cache so we know all channel listeners
			Extentions.AddToList(Singleton<JG_Debugger>.cachedInstance.processedChannels,channel);

			// Get Index of channel ... if channel not present gets Idnex of all ... se if none of them are fine :)
			int exactMatch = Singleton<JG_Debugger>.cachedInstance.activeChannels.FindIndex((JG_DebuggerChannel chan) => {return chan.channel == channel;});
			// An exact name beats "All"/"Any", e.g. "UI" at Error is used even if "All" is at
			// Info.
			int allMatch = 	Singleton<JG_Debugger>.cachedInstance.activeChannels.FindIndex
							((JG_DebuggerChannel chan) => {return chan.channel == "All" || chan.channel == "Any";});
			// Last Mic Check, if nohting matters end scene here
			if (exactMatch == -1 && allMatch == -1)
			{
				return false;
			}

			// Get exact match index if none, all matched 
			int index = exactMatch != -1 ? exactMatch : allMatch;

			// Get the Channel its self
			JG_DebuggerChannel chn = Singleton<JG_Debugger>.cachedInstance.activeChannels[index];

			// if Channels is set to _DebugLevel.None, forget it
			if (chn.level ==  _DebugLevel.None)
			{
				return false;
			}

			// Setup returning color;
			color = chn.color;
			
			// With a channel at Warning, SameOrMore passes Warning and Error, while SelectedLevel
			// passes only Warning.
			switch(cachedInstance._debugType)
			{
				case _DebugType.SelectedLevel:
					return (level == chn.level);
				case _DebugType.SameOrMore:
					return (level >= chn.level);
				default:
					Debug.LogWarning("Undefined Type " + cachedInstance._debugType.ToString() + " :: investigate ",Singleton<JG_Debugger>.cachedInstance.gameObject);
					// An unknown type lets everything through after the warning.
					return true;
			}
		}
		#endregion
		// Debugger Enums and Structs
		#region Enums
		public enum _DebugLevel
		{
			/// <summary>
			/// Order matters: SameOrMore compares these values, and the switch key cycles through
			/// them by number.
			/// </summary>
			None,
			Info,
			Important,
			Warning,
			Error
		}

		public enum _DebugType
		{
			SelectedLevel,
			SameOrMore
		}
		#endregion
		// Tools to create a new Debug Channel
		[Serializable]
		public class JG_DebuggerChannel
		{
			public string channel = "";
			public _DebugLevel level;
			public Color color = Color.black;


			// Class Constructor
			public JG_DebuggerChannel()
			{
				
			}

			// Class Specific Constructor
			public JG_DebuggerChannel(string channel,_DebugLevel level)
			{
				this.channel = channel;
				this.level = level;
			}
		}
	}
}
