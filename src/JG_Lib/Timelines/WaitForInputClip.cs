/*
 * Playable asset that creates the WaitForInputBehavior playable from its serialized behaviour,
 * with no clip capabilities such as blending or speed changes.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    [System.Serializable]
    public class WaitForInputClip : PlayableAsset, UnityEngine.Timeline.ITimelineClipAsset
    {
        [SerializeField] private WaitForInputBehavior behavior = new WaitForInputBehavior();

        public ClipCaps clipCaps
        {
            get { return UnityEngine.Timeline.ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<WaitForInputBehavior>.Create(graph, behavior);

            return playable;
        }
    }

}
