/*
 * Runs every Reaction component on this GameObject in order, as a coroutine on a given worker.
 * Reactions that ShouldStartAsCoro are awaited through a completion callback; any other reaction
 * is started and the loop moves on at once. activeReaction tracks the current one and drives
 * IsRunning. The skip flag is forwarded to each reaction as it starts. After the last reaction,
 * lastCallBack fires and the run state resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    [DisallowMultipleComponent]
    public class ReactionCollection : MonoBehaviour
    {
        Reaction[] reactions = new Reaction[0];
        List<Reaction> completedReactions = new List<Reaction>();
        public bool IsRunning
        {
            get
            {
                return activeReaction != null;
            }
        }
        public Reaction activeReaction { get; private set; }
        public event Action lastCallBack;
        public bool IsBeingSkipped { get; private set; }
        /// <summary>
        /// Skipping needs a run in progress and reactions present. A repeated call while already
        /// skipping does nothing.
        /// </summary>
        public void SkipCollection()
        {
            if (IsBeingSkipped)
                return;
            if (reactions.Length == 0)
                return;
            if (!IsRunning)
                return;
            IsBeingSkipped = true;
            activeReaction.StartSkipping(false);
        }

        public void StopSkipping()
        {
            if (reactions.Length == 0)
                return;
            IsBeingSkipped = false;
        }
        public void PlayCollection(Action callBack)
        {
            // This replaces any earlier callback, and the callback stays set for later runs.
            lastCallBack = callBack;
            PlayCollection();
        }
        public void PlayCollection()
        {
            StartCoroutine(BeginReacting(this));
        }
        public IEnumerator BeginReacting(MonoBehaviour worker)
        {
            // Reactions are re-read on every run, in component order, so components added since
            // the last run are included.
            reactions = GetComponents<Reaction>();
            if (reactions.Length > 0)
                activeReaction = reactions[0];
            // The first reaction is already active during this one-frame wait, so IsRunning is
            // true before any reaction starts.
            yield return null;
            completedReactions.Clear();
            for (int i = 0; i < reactions.Length; i++)
            {
                Reaction r = reactions[i];
                activeReaction = r;
                if (r.ShouldStartAsCoro())
                {
                    bool isInteracting = true;
                    // The lambda clears the flag, and the loop polls it once per frame until the
                    // reaction reports completion.
                    RunReactionCoro(worker, r, () => { isInteracting = false; });
                    while (isInteracting)
                        yield return null;
                }
                else
                {
                    RunReactionCoro(worker, r, null);
                }
                completedReactions.Add(r);
            }
            lastCallBack?.Invoke();
            activeReaction = null;
            IsBeingSkipped = false;
        }

        void RunReactionCoro(MonoBehaviour worker, Reaction r, Action callBack)
        {
            // While a skip is in progress, each reaction is told to skip around its start, so
            // later reactions inherit the skip.
            if (IsBeingSkipped)
                r.StartSkipping(true);
            worker.StartCoroutine(r.React(worker, callBack));
            if (IsBeingSkipped)
                r.StartSkipping(false);

        }

        /// <summary>
        /// Clears the run state so IsRunning reads false after disabling.
        /// </summary>
        protected virtual void OnDisable()
        {
            activeReaction = null;
            IsBeingSkipped = false;
        }



    }
}
