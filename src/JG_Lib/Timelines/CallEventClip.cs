using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    [System.Serializable]
    public class CallEventClip : PlayableAsset, UnityEngine.Timeline.ITimelineClipAsset
    {
        /// <summary>
        /// Passed as the template to ScriptPlayable.Create, so each playable gets its settings from
        /// this serialized instance.
        /// </summary>
        [SerializeField] private CallEventBehavior callEventData = new CallEventBehavior();

        public ClipCaps clipCaps
        {
            // None: the clip cannot blend, loop or change speed.
            get { return UnityEngine.Timeline.ClipCaps.None; }
        }

        /// <summary>
        /// Called when the timeline that contains this clip is loaded
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<CallEventBehavior>.Create(graph, callEventData);

            return playable;
        }
    }
}
