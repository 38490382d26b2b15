using System;
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// One step of a ReactionCollection. React runs Activate on the worker, then holds the chain
    /// as waitEndType says: TillDone until the reaction sets isDone, Time for reactionDuration
    /// seconds, None not at all (the collection starts the next step in the same frame).
    /// </summary>
    public abstract class Reaction : MonoBehaviour
    {
        public enum WaitEndType
        {
            TillDone,
            Time,
            None
        }

        [Header("Reaction")]
        [SerializeField] protected WaitEndType waitEndType = WaitEndType.TillDone;
        [Tooltip("Seconds the collection waits when the wait type is Time")]
        [SerializeField] protected float reactionDuration = 0f;

        /// <summary>
        /// Set by the reaction when its work is over; cleared when it starts.
        /// </summary>
        protected bool isDone;

        /// <summary>
        /// True from the start of React until its wait is over.
        /// </summary>
        public bool IsRunning { get; private set; }

        bool isSkipping;

        protected abstract IEnumerator Activate();

        /// <summary>
        /// Called at the start of every React, before Activate.
        /// </summary>
        protected abstract void SpecialInit();

        /// <summary>
        /// Called on every skip request, also before the reaction starts when the collection is
        /// already being skipped.
        /// </summary>
        protected virtual void OnSkipInMiddleOfReaction() { }

        protected virtual void OnReactionDone() { }

        /// <summary>
        /// The collection calls this with true just before it starts a reaction while it is being
        /// skipped, and with false once the reaction has started or in the middle of it. A skipped
        /// reaction drops its Time wait; a TillDone wait still waits for isDone.
        /// </summary>
        public void StartSkipping(bool beforeReacting)
        {
            if (beforeReacting || IsRunning)
                isSkipping = true;
            OnSkipInMiddleOfReaction();
        }

        public bool ShouldStartAsCoro()
        {
            return waitEndType != WaitEndType.None;
        }

        protected bool EndWaitTypeIncludesTillDone()
        {
            return waitEndType == WaitEndType.TillDone;
        }

        public IEnumerator React(MonoBehaviour worker, Action cb)
        {
            IsRunning = true;
            isDone = false;
            SpecialInit();
            worker.StartCoroutine(Activate());

            switch (waitEndType)
            {
                case WaitEndType.TillDone:
                    while (!isDone)
                        yield return null;
                    break;
                case WaitEndType.Time:
                    float timer = 0f;
                    while (timer < reactionDuration && !isSkipping)
                    {
                        yield return null;
                        timer += Time.deltaTime;
                    }
                    break;
            }

            IsRunning = false;
            isSkipping = false;
            OnReactionDone();
            cb?.Invoke();
        }
    }
}
