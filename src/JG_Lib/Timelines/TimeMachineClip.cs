using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    /// <summary>
    /// TimeMachine Clip For Logic
    /// 1. Conditionals Collection
    /// 2. Reaction Collection (That Are played as command)
    /// Time Machine Behavior Makes Sure That Conditions, & Reaction Collections are met before executing the command
    /// </summary>
    public class TimeMachineClip : PlayableAsset, UnityEngine.Timeline.ITimelineClipAsset
    {
        /// <summary>
        /// Key in the track's marker table; clips with the same label overwrite each other, the
        /// last one in the clip list winning.
        /// </summary>
        public string markerLabel = "";
        [SerializeField] private TimeMachineBehavior behavior = new TimeMachineBehavior();
        /// <summary>
        /// Assigned by TimeMachineTrack when it builds its mixer; null before that.
        /// </summary>
        public System.Func<Dictionary<string, float>> GetMarkersTable;
        public TimeMachineBehavior.Command command => behavior.command;
        public ClipCaps clipCaps => ClipCaps.None;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimeMachineBehavior>.Create(graph, behavior);
            // Gives the behaviour a back-reference for the marker table and the label used in its
            // logs.
            playable.GetBehaviour().Setup(this);

            return playable;
        }
    }
}
