/*
 * Starts this interactable whenever the onRecoveredData event fires. It connects to the event in
 * Awake and disconnects in OnDestroy. When the object is active it plays with itself as the
 * worker; when inactive it either skips playing or hands the shared InteractableOnDataLoadedWorker
 * instance in as the worker. During an interaction the transform is detached to the scene root,
 * and its previous parent is restored when the interaction ends. Reset strips any 3D or 2D
 * collider from the object.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Interaction_System
{
    public class InteractableOnDataLoaded : Interactable
    {
        [Header("On Data Loaded Settings")]
        [Tooltip("If this game object is disabled, when it attempts to play, and this is true, then it'll be forced to play by using an external worker, if it is false, then this interactable will not play")]
        [SerializeField]
        bool useExternalWorkerIfDisabled = true;
        [SerializeField]
        private JG_GameEventGenericData onRecoveredData;
        private void Awake()
        {
            onRecoveredData.Connect(OnFinishedLoadingLevel);
        }
        private void OnDestroy()
        {
            onRecoveredData.Disconnect(OnFinishedLoadingLevel);
        }
        protected override void Reset()
        {
            base.Reset();
            // Both collider kinds are removed, one after the other.
            if (TryGetComponent<Collider>(out Collider col))
            {
                // Destroy is used during play, while edit-time Reset removes the collider
                // immediately with DestroyImmediate.
                if (Application.isPlaying)
                    Destroy(col);
                else
                    DestroyImmediate(col);
            }

            if (TryGetComponent<Collider2D>(out Collider2D col2d))
            {
                if (Application.isPlaying)
                    Destroy(col2d);
                else
                    DestroyImmediate(col2d);
            }
        }
        void OnFinishedLoadingLevel(Dictionary<string, object> data)
        {
            // activeInHierarchy counts inactive parents too, so a child of a disabled object takes
            // the worker branch.
            if (gameObject.activeInHierarchy)
            {
                V_Interact(this);
            }
            else
            {
                if (!useExternalWorkerIfDisabled)
                    return;
                V_Interact(InteractableOnDataLoadedWorker.instance);
            }
        }

        Transform oldParent;
        protected override void I_OnBeforeInteractionStarted()
        {
            base.I_OnBeforeInteractionStarted();
            // The parent is stored here and restored in I_OnInteractionEnded, so these two calls
            // must pair up.
            oldParent = transform.parent;
            transform.SetParent(null);
        }
        protected override void I_OnInteractionEnded(MonoBehaviour worker)
        {
            base.I_OnInteractionEnded(worker);
            // A root object stored a null parent, so there is nothing to restore and it stays at
            // the root.
            if (!oldParent)
                return;
            transform.SetParent(oldParent);
            oldParent = null;
        }
    }

}
