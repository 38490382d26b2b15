/*
 * Animator state behaviour that fires named events when its state is entered, exited or reaches a
 * set point in time, plus the routine that delivers such messages. The behaviour forwards each
 * enter, update and exit callback to every AnimEventData entry, and each entry tracks its own
 * firing state. An entry delivers through Unity SendMessage on the animator or on a
 * JG_AnimMessagesDelegator target, through the onEventCalled delegate, or both. CallSendEvent is
 * static and other behaviours also call it to send their own messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    public class JG_AnimatorEvent : JG_AnimatorStateInfo
    {
        [HeaderAttribute("Animator Event Settings")] [SerializeField] private List<AnimEventData> animEvents = new List<AnimEventData>();
        public enum PlayOn
        {
            OnEnter,
            OnTime,
            OnExit
        }

        /// <summary>
        /// One configured event; its counters are reset on state enter and exit, so an instance
        /// tracks a single pass through the state at a time.
        /// </summary>
        [System.Serializable]
        public class AnimEventData : IEqualityComparer<AnimEventData>
        {
            public enum SendMode
            {
                UnityMessage,
                Reciever,
                Both
            }

            public string eName = "A_EventName";
            public PlayOn playOn;
            /// <summary>
            /// Fraction of one loop, used by the Percentage branch of getPlayPoint when playOn is
            /// OnTime.
            /// </summary>
            [Range(0.025f, 1f)] [Tooltip("Only Used, when the playOn variable is set to onTime")] public float playPoint = 0.5f;

            public SendMode sendMode = SendMode.Both;
            [Tooltip("Does not work with reciever mode,if canSendSelf is true, it is inserted at index 0")] public List<UnityEngine.Object> extraData = new List<UnityEngine.Object>();
            [Tooltip("Does not work with reciever mode, sends self as first element of a list")] public bool canSendSelf;
            /// <summary>
            /// Number of times a looping OnTime event has fired in this pass; each firing pushes
            /// the next target one loop later.
            /// </summary>
            [HeaderAttribute("Read Only")] public int loopsCount;
            bool didPlayAtLeastOnce;

            private bool canSendUnityMsg => sendMode == SendMode.Both || sendMode == SendMode.UnityMessage;
            private bool canSendReciever => sendMode == SendMode.Both || sendMode == SendMode.Reciever;

            public ComplexPlayPoint complexPlayPoint = new ComplexPlayPoint();


            /// <summary>
            /// Target of the last firing, with -1 meaning none yet; OnUpdate skips while the
            /// computed target still equals it.
            /// </summary>
            private float lastPlayPoint = -1f;

            /// <summary>
            /// Returns the target in the unit of the current mode, shifted by completed loops: 0.3
            /// s on a 2 s state with loopsCount 1 gives 2.3, 300 ms gives 2300, and percentage 0.5
            /// gives 1.5 in normalized time.
            /// </summary>
            float getPlayPoint(float stateLength)
            {
                if (complexPlayPoint.playPointMode == ComplexPlayPoint.ComplexPlayPointMode.Second)
                {
                    return complexPlayPoint.second + loopsCount * stateLength;
                }
                else if (complexPlayPoint.playPointMode == ComplexPlayPoint.ComplexPlayPointMode.MillieSecond)
                {
                    return complexPlayPoint.millieSecond + loopsCount * stateLength * 1000;
                }
                else
                {
                    return playPoint + loopsCount;
                }
            }

            /// <summary>
            /// Converts Unity's normalized time into the unit getPlayPoint uses so the two compare
            /// directly; normalized 1.15 on a 2 s state is 2.3 s or 2300 ms.
            /// </summary>
            float getCurrTime(float stateNormTime, float totalStateLength)
            {
                if (complexPlayPoint.playPointMode == ComplexPlayPoint.ComplexPlayPointMode.Second)
                {
                    return stateNormTime * totalStateLength;
                }
                else if (complexPlayPoint.playPointMode == ComplexPlayPoint.ComplexPlayPointMode.MillieSecond)
                {
                    return stateNormTime * totalStateLength * 1000;
                }
                else
                {
                    return stateNormTime;
                }
            }



            public bool Equals(AnimEventData x, AnimEventData y)
            {
                return x.IsSame(y);
            }

            /// <summary>
            /// Returns the comparer's own hash and ignores obj, so under one comparer all items
            /// share a hash and only Equals tells them apart.
            /// </summary>
            public int GetHashCode(AnimEventData obj)
            {
                return base.GetHashCode();
            }
            /// <summary>
            /// Matches on name and playOn; for OnTime, Percentage mode compares playPoint within
            /// Mathf.Epsilon, while other modes defer to ComplexPlayPoint.IsSame, and only this
            /// instance's mode is checked.
            /// </summary>
            public bool IsSame(AnimEventData a)
            {
                var res = eName == a.eName && playOn == a.playOn;
                if (res)
                {
                    if (playOn == PlayOn.OnTime)
                    {
                        if (complexPlayPoint.playPointMode == ComplexPlayPoint.ComplexPlayPointMode.Percentage)
                        {
                            if (Mathf.Abs(Mathf.Abs(playPoint - a.playPoint)) < Mathf.Epsilon)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return complexPlayPoint.IsSame(a.complexPlayPoint);
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
            public void OnEnter(Animator animator, JG_AnimatorStateInfo jgInfo, AnimatorStateInfo stateInfo, Action<AnimEventData> onEventCalled, object caller)
            {
                lastPlayPoint = -1f;
                // These two names always send the caller as the first payload item, overriding the
                // inspector setting from this entry on.
                if (eName == "A_OnAttackStarted" || eName == "A_OnAttackEnded")
                {
                    canSendSelf = true;
                }
                if (playOn == PlayOn.OnEnter)
                {
                    SendEventMessage(animator, jgInfo, onEventCalled, caller);
                }
                else if (playOn == PlayOn.OnTime)
                {
                    // OnTime counters restart so the target is measured from this entry.
                    didPlayAtLeastOnce = false;
                    loopsCount = 0;
                }
            }

            public void OnUpdate(Animator animator, JG_AnimatorStateInfo jgInfo, AnimatorStateInfo stateInfo, float stateNormTime, Action<AnimEventData> onEventCalled, object caller)
            {
                if (playOn != PlayOn.OnTime)
                {
                    return;
                }
                var pPoint = getPlayPoint(stateInfo.length);
                // For a non-looping state loopsCount stays 0, so after the first firing the target
                // equals lastPlayPoint and this returns early.
                if (Mathf.Approximately(pPoint, lastPlayPoint))
                {
                    return;
                }
                if (getCurrTime(stateNormTime, stateInfo.length) >= pPoint)
                {
                    // pPoint was computed with the old count, so the stored lastPlayPoint is the
                    // target just reached; with Percentage 0.5 on a looping state, firing at 0.5
                    // makes the next target 1.5.
                    if (stateInfo.loop)
                    {
                        loopsCount++;
                    }
                    else if (!stateInfo.loop && didPlayAtLeastOnce)
                    {
                        return;
                    }
                    didPlayAtLeastOnce = true;
                    lastPlayPoint = pPoint;
                    SendEventMessage(animator, jgInfo, onEventCalled, caller);

                }
            }

            public void OnExit(Animator animator, JG_AnimatorStateInfo jgInfo, AnimatorStateInfo stateInfo, Action<AnimEventData> onEventCalled, object caller)
            {
                if (playOn == PlayOn.OnExit)
                {
                    SendEventMessage(animator, jgInfo, onEventCalled, caller);
                }
                else if (playOn == PlayOn.OnTime)
                {
                    // Resetting here as well as on enter means leaving the state mid-loop leaves
                    // no count behind.
                    didPlayAtLeastOnce = false;
                    loopsCount = 0;
                }
                lastPlayPoint = -1f;
            }

            private void SendEventMessage(Animator animator, JG_AnimatorStateInfo info, Action<AnimEventData> onEventCalled, object caller)
            {
                // The payload is null when canSendSelf is false and extraData is empty, so
                // SendMessage gets no argument; otherwise caller comes first, then the non-null
                // extra items, and an extraData holding only nulls yields an empty list.
                if (canSendUnityMsg)
                {
                    List<object> wholeData = null;
                    if (canSendSelf)
                    {
                        wholeData = new List<object>();
                        wholeData.Add(caller); //send self as first element of list
                    }
                    if (extraData.Count > 0)
                    {
                        if (wholeData == null)
                        {
                            wholeData = new List<object>();
                        }
                        foreach (var item in extraData)
                        {
                            if (item == null)
                                continue;
                            wholeData.Add(item);
                        }
                    }
                    CallSendEvent(animator, info.GetFullPathName, eName, SendMessageOptions.RequireReceiver, wholeData);
                }
                if (canSendReciever)
                {
                    // Receiver mode passes this entry itself; the list payload is not part of it.
                    onEventCalled?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Subscribed to by JG_AnimatorEventReceiver; handed to every entry and invoked for
        /// Reciever or Both modes.
        /// </summary>
        public Action<AnimEventData> onEventCalled;

        protected override JG_AnimatorStateDataType infoType => JG_AnimatorStateDataType.Event;

        public List<AnimEventData> AnimEventsData { get { return animEvents; } set { animEvents = value; } }

        /// <summary>
        /// After every entry's OnEnter, one update pass runs, so an OnTime target already passed at
        /// entry fires on the entry frame.
        /// </summary>
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            foreach (var state in animEvents)
            {
                state.OnEnter(animator, this, stateInfo, onEventCalled, this);
            }
            RunStateUpdate(animator, stateInfo, layerIndex);
        }
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            RunStateUpdate(animator, stateInfo, layerIndex);
        }

        /// <summary>
        /// The final update pass runs before the OnExit resets, so a target reached on the last
        /// frame still fires.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            RunStateUpdate(animator, stateInfo, layerIndex);
            foreach (var state in animEvents)
            {
                state.OnExit(animator, this, stateInfo, onEventCalled, this);
            }
        }

        /// <summary>
        /// Uses the raw normalized time, whose integer part counts completed loops.
        /// </summary>
        protected virtual void RunStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var stateNormTime = stateInfo.normalizedTime;
            foreach (var state in animEvents)
            {
                state.OnUpdate(animator, this, stateInfo, stateNormTime, onEventCalled, this);
            }
        }

        /// <summary>
        /// A null or empty name sends nothing. If the animator's object has a
        /// JG_AnimMessagesDelegator, the message goes to its GetTarget instead of the animator, and
        /// a null val sends it without an argument. Any exception is caught and logged with the
        /// state path, so the caller's callback goes on.
        /// </summary>
        public static void CallSendEvent(Animator animator, string fullPathOfAnimatorState, string e, SendMessageOptions ops, List<object> val)
        {
            if (string.IsNullOrEmpty(e))
            {
                return;
            }
            try
            {
                JG_AnimMessagesDelegator del = animator.GetComponent<JG_AnimMessagesDelegator>();
                if (del)
                {
                    if (val == null)
                        del.GetTarget.SendMessage(e, ops);
                    else
                        del.GetTarget.SendMessage(e, val, ops);
                }
                else
                {
                    if (val == null)
                        animator.SendMessage(e, ops);
                    else
                        animator.SendMessage(e, val, ops);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Could Not Send Message " + ex.Message + " : On State : " + fullPathOfAnimatorState);
            }
        }
    }
}
