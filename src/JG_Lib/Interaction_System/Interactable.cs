using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaNor.Interaction_System;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// Plays its ReactionCollection when interacted with: from code (Interact, V_Interact), or by a
    /// trigger when interactType is Tag or Player. Every enabled interactable is listed in
    /// AllInteractables, where an InteractionsManager hands it LockPlayer and UnlockPlayer.
    /// </summary>
    public class Interactable : Interactivity
    {
        [SerializeField] protected ReactionCollection reactionCollection;
        [SerializeField] protected InteractType interactType = InteractType.External;
        [Tooltip("Tag of the colliders that start this interactable, when interactType is Tag")]
        [SerializeField] protected string interactTag = "Player";
        [Tooltip("Negative for no limit")]
        [SerializeField] protected int maxInteractionsCount = -1;
        [SerializeField] protected bool lockPlayerWhileInteracting = true;

        [Header("Read Only")]
        [SerializeField] int currInteractionsCount;
        [SerializeField] bool isInteracting;

        public Action LockPlayer;
        public Action UnlockPlayer;

        public static event Action<Interactable> E_S_BeforeInteractableStarted;
        public static event Action<Interactable> E_S_OnInteractableFinished;
        public static event Action<Interactable> onInteractableAdded;
        public static event Action<Interactable> onInteractableRemoved;

        static readonly List<Interactable> allInteractables = new List<Interactable>();
        public static IReadOnlyList<Interactable> AllInteractables => allInteractables;

        /// <summary>
        /// How many times this interactable has started; S_Interactable saves it.
        /// </summary>
        public int CurrInteractionsCount { get => currInteractionsCount; set => currInteractionsCount = value; }

        protected virtual void OnEnable()
        {
            allInteractables.Add(this);
            onInteractableAdded?.Invoke(this);
        }

        protected virtual void OnDisable()
        {
            allInteractables.Remove(this);
            onInteractableRemoved?.Invoke(this);
        }

        protected virtual void Reset()
        {
            reactionCollection = GetComponent<ReactionCollection>();
            if (!GetComponent<Collider>())
                gameObject.AddComponent<BoxCollider>().isTrigger = true;
        }

        public bool CanInteract()
        {
            if (isInteracting)
                return false;
            return maxInteractionsCount < 0 || currInteractionsCount < maxInteractionsCount;
        }

        /// <summary>
        /// Starts the interaction on the worker's coroutines, if CanInteract allows it.
        /// </summary>
        public void V_Interact(MonoBehaviour worker)
        {
            if (!CanInteract())
                return;
            worker.StartCoroutine(Interact(worker));
        }

        public override IEnumerator Interact(MonoBehaviour caller)
        {
            I_OnBeforeInteractionStarted();
            if (reactionCollection)
                yield return reactionCollection.BeginReacting(caller);
            I_OnInteractionEnded(caller);
        }

        protected virtual void I_OnBeforeInteractionStarted()
        {
            isInteracting = true;
            currInteractionsCount++;
            if (lockPlayerWhileInteracting)
                LockPlayer?.Invoke();
            E_S_BeforeInteractableStarted?.Invoke(this);
        }

        protected virtual void I_OnInteractionEnded(MonoBehaviour worker)
        {
            isInteracting = false;
            if (lockPlayerWhileInteracting)
                UnlockPlayer?.Invoke();
            E_S_OnInteractableFinished?.Invoke(this);
        }

        void OnTriggerEnter(Collider other)
        {
            OnEntered(other.gameObject);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            OnEntered(other.gameObject);
        }

        void OnEntered(GameObject other)
        {
            bool starts = (interactType == InteractType.Player && other.CompareTag("Player"))
                || (interactType == InteractType.Tag && other.CompareTag(interactTag));
            if (starts)
                V_Interact(this);
        }

        /// <summary>
        /// One source holding the conditions of the global assets (null entries are skipped) and of
        /// every IConditionsSource on the given objects. The conditions are the sources' own
        /// instances, so a change through the merged source reaches them.
        /// </summary>
        public static ConditionsSource GetMasterSource(List<GlobalLevelConditions> globals, List<GameObject> objects)
        {
            var master = new ConditionsSource();
            foreach (var global in globals)
            {
                if (global)
                    master.conditions.AddRange(global.conditions);
            }
            foreach (var obj in objects)
            {
                if (!obj)
                    continue;
                foreach (var source in obj.GetComponents<IConditionsSource>())
                {
                    var conds = source.GetConditionsSource();
                    if (conds != null)
                        master.conditions.AddRange(conds.conditions);
                }
            }
            return master;
        }
    }
}
