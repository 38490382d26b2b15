using UnityEngine;

namespace JG_Lib.Utility
{
    [RequireComponent(typeof(Poolable))]
    // simple component that get attached to a poolable will free it after a seconds it is active
    public class PoolableAutoFree : MonoBehaviour
    {
        // maximum amount that this object will be active for, note if some animation, is longer than this, then the object will still be freed in the middle of that
        // so make sure, the autoFreeDelay is the longest possible amount this object can live for
        [Tooltip("Maximum amount that this object will be active for, note if some animation, is longer than this, then the object will still be freed in the middle of that so make sure, the autoFreeDelay is the longest possible amount this object can live for")]
        [SerializeField]
        private float autoFreeDelay = 3;
        private Poolable poolable;
        void Awake()
        {
            poolable = GetComponent<Poolable>();
            // Subscribed once in Awake, so every reuse from the pool arms the delayed free again.
            poolable.OnSetActive += OnActivated;
        }

        private void OnActivated(GameObject go, bool newActivity)
        {
            // Deactivation raises the same event; only activation starts the timer.
            if (!newActivity)
                return;

            poolable.FreeSelf(autoFreeDelay);
        }

        public void DestroySelf()
        {
            // Destroys the object outright instead of handing it back through Poolable.
            Destroy(gameObject);
        }
    }
}
