/*
 * A Timeline track, bound to a GameObject, whose clips send a list of message names to that
 * object. They are sent as Unity broadcast messages, as calls to TimeLineEventsReciever components
 * under the object, or both. A clip sends on its first processed frame, or, with callOnExit, when
 * playback leaves it. The didPlay flag limits this to one send per pass through the clip and is
 * cleared on pause. Sending happens only in play mode.
 */
using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace JG_Lib.Timelines
{
    /// <summary>
    /// Binding to a GameObject is what makes playerData in ProcessFrame the bound object, which is
    /// cast to GameObject there.
    /// </summary>
    [UnityEngine.Timeline.TrackBindingType(typeof(GameObject))]
    [UnityEngine.Timeline.TrackColor(0.5f, 0.9f, 0.35f)]
    [UnityEngine.Timeline.TrackClipType(typeof(CallEventClip))]
    public class CallEventTrack : UnityEngine.Timeline.TrackAsset
    {

    }

    /// <summary>
    /// Call The Messages via two modes.
    /// 1. Unity Function Calls ("On" + Message).
    /// 2. JG_LibEvents Calls (if message is equal to an events name).
    /// </summary>
    [System.Serializable]
    public class CallEventBehavior : PlayableBehaviour
    {
        public enum SendMode
        {
            Reciever,
            UnityMessage,
            Both
        }
        [SerializeField] private string[] messages = new string[] { "EventToSend" };
        /// <summary>
        /// When this array is not empty, the whole array goes as the single argument of every
        /// broadcast, not one element per message.
        /// </summary>
        [SerializeField] private UnityEngine.Object[] extraData = new UnityEngine.Object[0];
        /// <summary>
        /// Defaults to Reciever, the first enum value.
        /// </summary>
        [SerializeField] private SendMode sendMode;
        [SerializeField] private bool callOnExit;

        // for not calling the load logic twice when the user goes backwards & forwards on the timeline
        private bool didPlay;
        /// <summary>
        /// Kept from the last frame that had non-null playerData. OnBehaviourPause receives no
        /// playerData, so the exit-time send relies on this cached object.
        /// </summary>
        private GameObject go;

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            base.ProcessFrame(playable, info, playerData);
            // Once this pass has sent, the later frames of the pass do nothing until
            // OnBehaviourPause clears the flag.
            if (didPlay)
            {
                return;
            }

            if (playerData != null)
            {
                go = (GameObject)playerData;
            }

            // In exit mode, frames only capture the bound object, and the send is left to
            // OnBehaviourPause.
            if (!callOnExit)
            {
                DoCall();
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            if (callOnExit)
            {
                DoCall();
            }
            // The flag is cleared after the exit send, so the next entry into the clip can send
            // again.
            didPlay = false;
        }

        /// <summary>
        /// This is where the magic happens
        /// </summary>
        private void DoCall()
        {
            if (didPlay)
            {
                return;
            }

            // This returns before didPlay is set, so edit-mode scrubbing never sends and never
            // marks the clip as played.
            if (!Application.isPlaying)
            {
                return;
            }

            didPlay = true;
            SendMessagesToRecievers(go);
        }

        private void SendMessagesToRecievers(GameObject go)
        {
            // Receivers are collected before the mode check, so the warning below is logged even
            // in UnityMessage mode.
            var recvs = go.GetComponentsInChildren<TimeLineEventsReciever>();

            if (recvs.Length == 0)
            {
                Debug.LogWarning("Trying To Send Event, But No Recievers on " + go.name, go);
            }

            if (sendMode == SendMode.UnityMessage || sendMode == SendMode.Both)
            {
                foreach (var message in messages)
                {
                    if (extraData.Length > 0)
                    {
                        // With RequireReceiver, Unity logs an error when no component in the
                        // hierarchy has a method with this name.
                        go.BroadcastMessage(message, extraData, SendMessageOptions.RequireReceiver);
                    }
                    else
                    {
                        go.BroadcastMessage(message, SendMessageOptions.RequireReceiver);
                    }
                }
            }

            if (sendMode == SendMode.Reciever || sendMode == SendMode.Both)
            {
                foreach (var recv in recvs)
                {
                    foreach (var message in messages)
                    {
                        // Every receiver gets every message, and each receiver decides which names
                        // match its own entries.
                        recv.TryRecieve(message);
                    }
                }
            }
        }
    }
}
