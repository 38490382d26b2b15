/*
 * A Timeline track that holds only WaitForInputClip clips and needs no binding, because the
 * behaviour gets its director from the graph's resolver.
 */
using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    [UnityEngine.Timeline.TrackColor(.855f, .903f, .870f)]
    [UnityEngine.Timeline.TrackClipType(typeof(WaitForInputClip))]
    public class WaitForInputTrack : TrackAsset
    {
    }

}
