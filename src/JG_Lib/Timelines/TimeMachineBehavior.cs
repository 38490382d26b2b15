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
    /// Time Machine Plays A Command Depending On Play Mode And Play Point.
    /// Related Components :
    /// 1. Conditionals Collection (or any Subclasses CleanTimeMachineCondsCollection,TimeMachineCondsCollection)
    /// </summary>
    [Serializable]
    public class TimeMachineBehavior : PlayableBehaviour
    {
        /// <summary>
        /// When To This Clip Plays Its Command Depending On The Conditional & Reaction State
        /// </summary>
        public enum PlayMode
        {
            PlayCommandOnSatisfied,
            PlayCommandOnNotSatisfied
        }

        /// <summary>
        /// When To Check Satisfaction
        /// </summary>
        public enum PlayPoint
        {
            Enter,
            Exit
        }

        /// <summary>
        /// What Commnad Is Used When Play Conditions Are Satisfied
        /// None :
        ///  Only Used For Making Sure That Reaction Collection & Conditional Reaction Collection In Conditions Are Played
        /// Pause :
        ///  Pauses Timeline After The Logic Is Setup, I.E Conditions Are Checked & Reaction Collection Played
        /// MoveToTime :
        ///  Moves Timeline Playhead To A New Time
        /// MoveToMarker :
        ///  Moves Timeline Playhead To Marker With Name Of Supplied
        /// </summary>
        public enum Command
        {
            None,
            Pause,
            MoveToTime,
            MoveToMarker
        }

        /// <summary>
        /// Command To Play
        /// </summary>
        [Tooltip("Command to play")]
        public Command command = Command.MoveToTime;

        /// <summary>
        /// The name of the game object that has the TimeMachineCondsCollection component,
        /// if it does not exist or it does not have the component, then we will use defaultSatisfcation
        /// </summary>
        [Tooltip("the name of the game object that has the TimeMachineCondsCollection component, if it does not exist or it does not have the component, then we will use defaultSatisfcation")]
        public string conditionalsGOName;

        /// <summary>
        /// If no coditions are supplied, or they are corrupted, then use this as default
        /// </summary>
        [Tooltip("If no coditions are supplied, or they are corrupted, then use this as default")]
        public bool defaultSatisfaction = true;

        /// <summary>
        /// do we play the command, when we are satisfied, or when we are not satisfied
        /// </summary>
        [Tooltip("do we play the command, when we are satisfied, or when we are not satisfied")]
        public PlayMode playMode;
        public PlayPoint playPoint;
        public float timeToGoTo;
        public string markerToGoTo = "";

        /// <summary>
        /// Reads the clip's table on every call; it stays null until the track has built its mixer.
        /// </summary>
        public System.Func<Dictionary<string, float>> getMarkersTable => clip.GetMarkersTable;
        private GameObject rootConditionalsGO;
        private PlayableDirector director;
        private bool didPlay;
        private TimeMachineClip clip;
        private bool wasEntered;

        public void Setup(TimeMachineClip clip)
        {
            this.clip = clip;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            // The resolver is the PlayableDirector running the graph; Pause and the time jumps
            // need it.
            director = playable.GetGraph().GetResolver() as PlayableDirector;
            // Marks entry so Exit mode only fires for a clip that was actually played into.
            wasEntered = true;

            Debug.Log("Called On Behavior Play " + clip.markerLabel);
        }
     
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            base.ProcessFrame(playable, info, playerData);
            Debug.Log("Called Process Frame " + clip.markerLabel);
            // The binding is re-read each frame, so conditionals are looked up under the current
            // binding.
            rootConditionalsGO = playerData as GameObject;

            if (!didPlay)
            {
                if (playPoint == PlayPoint.Enter)
                {
                    PlayBehavior();
                }
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            // Left while the director plays (not paused by it): the next entry plays again.
            if (wasEntered && director.state == PlayState.Playing)
            {
                didPlay = false;
            }

            if (playPoint == PlayPoint.Exit)
            {
                if (!didPlay)
                {
                    // Without this, a pause from a clip never entered could trigger Exit mode.
                    if (wasEntered)
                    {
                        PlayBehavior();
                    }
                }
            }

            wasEntered = false;
            Debug.LogWarning("Called Pause " + clip.markerLabel);
        }

        private void PlayBehavior()
        {
            if (!Application.isPlaying)
            {
                return;
            }

            if (didPlay)
            {
                return;
            }

            // Set before conditions are checked, so a failed check does not retry on later frames
            // of the same entry.
            didPlay = true;


            // Used when conditionalsGOName is empty, the child is missing, or it lacks the
            // component.
            bool doesPassCond = defaultSatisfaction;
            AbsTimeMachineCondsCollection condsCollection;
            if (HasConditionals(out condsCollection))
            {
                doesPassCond = condsCollection.IsSatisfied();
            }

            if (playMode == PlayMode.PlayCommandOnSatisfied)
            {
                if (!doesPassCond)
                {
                    return;
                }
            }
            else if (playMode == PlayMode.PlayCommandOnNotSatisfied)
            {
                if (doesPassCond)
                {
                    return;
                }
            }
            

            switch (command)
            {
                case Command.None:
                    break;
                case Command.Pause:
                    // Passing the conditionals object makes the pauser resume on IsSatisfied; when
                    // none is found it resumes on its own empty input.
                    JG_TimelinesPauser.instance.PauseDirector(director, GetConditionalsGO(),null);
                    break;
                case Command.MoveToMarker:
                    var markersTable = getMarkersTable();
                    // Unknown or empty marker names leave the playhead where it is.
                    if (markersTable.ContainsKey(markerToGoTo) && !String.IsNullOrEmpty(markerToGoTo))
                    {
                        // Marker time is the start of the clip carrying that label, e.g. a clip
                        // labelled "Loop" starting at 4.5 sends the playhead to 4.5.
                        director.time = markersTable[markerToGoTo];
                    }
                    break;
                case Command.MoveToTime:
                    director.time = timeToGoTo;
                    break;
                default:
                    Debug.LogWarning("Undefined state please investigate " + command.ToString());
                    break;
            }
        }

        private GameObject GetConditionalsGO()
        {
            // Searched by name among the children of the track binding, not the whole scene.
            return rootConditionalsGO.GetChildWithName(conditionalsGOName);
        } 

        private bool HasConditionals(out AbsTimeMachineCondsCollection col)
        {
            col = null;
            if (string.IsNullOrEmpty(conditionalsGOName))
            {
                return false;
            }
            GameObject conditionalsGO = GetConditionalsGO();
            if (!conditionalsGO)
            {
                Debug.Log("Could not find conditional with name of " + conditionalsGOName + " under " + rootConditionalsGO?.ToString(), rootConditionalsGO);
                return false;
            }
            // Any AbsTimeMachineCondsCollection subclass counts.
            col = conditionalsGO.GetComponent<AbsTimeMachineCondsCollection>();
            return col != null;
        }
    }
}
