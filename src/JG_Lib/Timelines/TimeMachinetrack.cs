/*
 * A Timeline track for TimeMachineClips. When its mixer is created, it records each clip's label
 * and start time in a shared table and gives each clip a delegate that returns that table, which
 * MoveToMarker jumps use. It also sets each clip's timeline label from its command and its
 * position in the track. The table is only added to or overwritten here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    [UnityEngine.Timeline.TrackBindingType(typeof(GameObject))]
    [UnityEngine.Timeline.TrackColor(0.7366781f, 0.3261246f, 0.8529412f)]
    [UnityEngine.Timeline.TrackClipType(typeof(TimeMachineClip))]
    public class TimeMachineTrack : TrackAsset
    {
        private Dictionary<string, float> markersTable = new Dictionary<string, float>();

        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            int index = 0;
            foreach (var item in GetClips())
            {
                TimeMachineClip tc = (TimeMachineClip)item.asset;
                // With duplicate labels, the later clip in GetClips order overwrites the earlier
                // one. The start time is stored as a float.
                markersTable[tc.markerLabel] = (float)item.start;
                // The lambda returns the dictionary field itself, so every clip sees any later
                // rebuild of the table.
                tc.GetMarkersTable = () => { return markersTable; };

                // Show Marker Name
                string markerName = index + "_" + tc.markerLabel;
                // Example: the third clip, with label "Intro", gets the marker name "2_Intro".
                index++;

                switch (tc.command)
                {
                    case TimeMachineBehavior.Command.None:
                        // Filled In Circle
                        item.displayName = "●● " + markerName;
                        break;
                    case TimeMachineBehavior.Command.Pause:
                        // Just Pause Symbol
                        item.displayName = "|| ";
                        break;
                    case TimeMachineBehavior.Command.MoveToTime:
                        // Reset Arrow Symbol
                        item.displayName = "↩\uFE0E  " + markerName;
                        break;
                    case TimeMachineBehavior.Command.MoveToMarker:
                        // Reset Arrow Symbol
                        item.displayName = "↩\uFE0E  " + markerName;
                        break;
                    default:
                        Debug.LogWarning("Undefined State Please Investigate " + tc.command.ToString());
                        break;
                }
            }
            // The loop above runs only for its side effects, and the track's default mixer is
            // returned.
            return base.CreateTrackMixer(graph, go, inputCount);
        }
    }
}
