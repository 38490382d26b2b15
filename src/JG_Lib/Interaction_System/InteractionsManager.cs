/*
 * Base for a component that gives every Interactable its LockPlayer and UnlockPlayer callbacks.
 * OnEnable wires all existing interactables and then subscribes to the static add and remove
 * events. OnDisable runs the remove handler on every interactable and unsubscribes. Subclasses
 * supply the lock logic and the per-interactable add and remove handling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JG_Lib.Interaction_System
{
    public abstract class InteractionsManager : MonoBehaviour
    {
        public abstract bool IsLocked
        {
            get;
        }
        public abstract bool IsPlayerInCustomAction();

        public abstract void SetLockState(bool toState);
        public abstract void LockPlayer();
        public abstract void UnlockPlayer();
        public virtual void RefreshLockPlayerEvents()
        {
            // Reassigns the callbacks on every live interactable, and skips entries Unity reports
            // as destroyed.
            foreach (Interactable i in Interactable.AllInteractables)
            {
                if (i)
                {
                    i.LockPlayer = LockPlayer;
                    i.UnlockPlayer = UnlockPlayer;
                }
            }
        }
        void OnInteractableAdded(Interactable i)
        {
            i.LockPlayer = LockPlayer;
            i.UnlockPlayer = UnlockPlayer;
            // The callbacks are set before the subclass hook runs, so the hook already sees a
            // wired interactable.
            I_OnInteractableAdded(i);
        }
        protected abstract void I_OnInteractableAdded(Interactable i);

        protected abstract void OnInteractableRemoved(Interactable i);
        protected virtual void OnEnable()
        {
            // Existing interactables are handled first, because the add event covers only later
            // additions.
            foreach (Interactable i in Interactable.AllInteractables)
                OnInteractableAdded(i);
            Interactable.onInteractableAdded += OnInteractableAdded;
            Interactable.onInteractableRemoved += OnInteractableRemoved;
        }
        protected virtual void OnDisable()
        {
            foreach (Interactable i in Interactable.AllInteractables)
                OnInteractableRemoved(i);
            Interactable.onInteractableAdded -= OnInteractableAdded;
            Interactable.onInteractableRemoved -= OnInteractableRemoved;
        }
    }
}
