/*
 * Runs a wait cycle for timeline conditions. The first IsSatisfied call starts waiting through a
 * subclass hook, and the calls after it poll a subclass check. When the check passes, the state
 * goes back to None, so the next poll begins a new wait. CleanTimeMachineCondsCollection waits on
 * a fixed three-second timer. TimeMachineCondsCollection plays a reaction collection and waits for
 * its completion callback, combined with a set of condition collections.
 */
using JG_Lib.Interaction_System;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Timelines
{
    public abstract class AbsTimeMachineCondsCollection : MonoBehaviour
    {
        public enum ReactionColWaitingState
        {
            None,
            Waiting,
            FinishedWaiting
        }

        /// <summary>
        /// Shown in the Inspector to follow the cycle: None, then Waiting, then back to None once
        /// satisfied.
        /// </summary>
        [Header("Read Only")]
        [SerializeField] protected ReactionColWaitingState currWaitState = ReactionColWaitingState.None;

        /// <summary>
        /// Example trace for the timer subclass: the first call finds None, starts waiting and
        /// returns false. The calls after it return false until the timer runs out, and then one
        /// call returns true and resets the state to None.
        /// </summary>
        public virtual bool IsSatisfied()
        {
            if (currWaitState == ReactionColWaitingState.None)
            {
                StartWaiting();
            }
            bool isSat = IsSatisfiedBehavior();

            if (isSat)
            {
                currWaitState = ReactionColWaitingState.FinishedWaiting;
            }
            if (isSat && currWaitState == ReactionColWaitingState.FinishedWaiting)
            {
                currWaitState = ReactionColWaitingState.None;
            }

            return isSat;
        }

        protected virtual void StartWaiting()
        {
            currWaitState = ReactionColWaitingState.Waiting;
            StartWaitingBehavior();
        }

        protected abstract bool IsSatisfiedBehavior();
        protected abstract void StartWaitingBehavior();
    }

    /// <summary>
    /// Satisfied only after a timer, counted down from 3 by Time.deltaTime, runs out following the
    /// start of a wait.
    /// </summary>
    public class CleanTimeMachineCondsCollection : AbsTimeMachineCondsCollection
    {
        private float waitCounter = 3f;
        private bool isWaiting;
        private void Update()
        {
            if (!isWaiting)
            {
                return;
            }

            // Time.deltaTime is scaled time. At 60 fps (about 0.0167 per frame) this takes about
            // 180 frames, and a time scale of 0 freezes it.
            waitCounter = waitCounter - Time.deltaTime;
            if (waitCounter > 0)
            {
                return;
            }
            isWaiting = false;

        }

        protected override bool IsSatisfiedBehavior()
        {
            // IsSatisfied always starts the wait before checking, so the first poll of a cycle
            // returns false.
            return !isWaiting;
        }

        protected override void StartWaitingBehavior()
        {
            isWaiting = true;
            waitCounter = 3f;
        }
    }

    /// <summary>
    /// This Component Waits For Its Conditional Collections To Be Satisfied 
    /// &
    /// The Reaction Collection To Finish Playing.
    /// It Is Found By TimeMachine Clips.
    /// </summary>
    public class TimeMachineCondsCollection : AbsTimeMachineCondsCollection
    {
        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. The condition list
        /// is filled from the children only when it is empty, but the reaction collection is always
        /// picked again.
        /// </summary>
        private void Reset()
        {
            if (condsCollections == null || condsCollections.Count == 0)
            {
                condsCollections = new List<BaseConditionCollection>();
                var allConds = GetComponentsInChildren<BaseConditionCollection>();
                foreach (var cond in allConds)
                {
                    condsCollections.Add(cond);
                }
            }
            reactionColToWaitFor = GetComponentInChildren<ReactionCollection>();
        }

        /// <summary>
        /// Read Me
        /// </summary>
        [TextArea(3, 6)][SerializeField] private string hint = "Use this in conjunction with Time Machine Clips\n" +
            "0. This components waits condition collections to be satisfied \n" +
            "1. or for the reaction collection to finish playing, upon satisfaction \n" +
            "2. the TimeMachine Clip, Moves Forward.\n" +
            "3. this component is found by the name of the game object it is attached to\n" +
            "4. Reaction Collections inside of Condition Collections are NOT played";
        [Header("Time Machine Settings")]
        [Tooltip("A Conditions Collection To Wait Until It Is Satisfied")][SerializeField] private List<BaseConditionCollection> condsCollections = new List<BaseConditionCollection>();
        [Tooltip("Reaction Collection To Wait Until It Is Done")][SerializeField] private ReactionCollection reactionColToWaitFor;
        /// <summary>
        /// With And, every condition collection has to pass.
        /// </summary>
        [SerializeField] private DecisionOperator condsCollectionsOperator = DecisionOperator.And;

        private bool isWaitingForReactionCol = false;

        /// <summary>
        /// Without a reaction collection, the flag stays false, and only the conditions decide.
        /// </summary>
        protected override void StartWaitingBehavior()
        {
            if (!reactionColToWaitFor)
            {
                return;
            }
            // The flag is set before PlayCollection, so a completion callback that runs inside
            // that call still ends with the flag cleared.
            isWaitingForReactionCol = true;

            reactionColToWaitFor.PlayCollection(OnCompletedReactionCol);
        }

        protected override bool IsSatisfiedBehavior()
        {
            // A null or empty condition list counts as satisfied.
            bool areCondsSatisfied = condsCollections == null || condsCollections.Count <= 0 || AreCondsCollectionsSatisfied();
            // Example: with the reaction still playing and the conditions true, this returns
            // false, and once the callback clears the flag it returns true.
            return (!isWaitingForReactionCol || reactionColToWaitFor == null) && areCondsSatisfied;

        }

        private void OnCompletedReactionCol()
        {
            isWaitingForReactionCol = false;
        }


        /// <summary>
        /// Every collection is evaluated, with no early exit, before the results are combined with
        /// the chosen operator.
        /// </summary>
        private bool AreCondsCollectionsSatisfied()
        {
            List<bool> results = new List<bool>();
            foreach (var condsCollection in condsCollections)
            {
                results.Add(condsCollection.IsCollectionSatisfied());
            }
            return results.CheckOperationOnList(condsCollectionsOperator, true);
        }
    }
}
