using System;
using UnityEngine;

namespace JG_Lib
{
    /// <summary>
    /// Marks a copy that PoolsManager hands out. OnSetActive tells the copy's other components when
    /// it is handed out (true) and when it is freed back to its pool (false).
    /// </summary>
    public class Poolable : MonoBehaviour
    {
        public event Action<GameObject, bool> OnSetActive;

        /// <summary>The prefab this copy was made from, the key of its pool; null for an object
        /// that no pool made.</summary>
        [NonSerialized] internal GameObject prefab;
        [NonSerialized] internal bool isFree;

        /// <summary>
        /// Frees this object back to its pool after delay seconds of scaled time. Freeing
        /// deactivates the object, which also drops any free still pending.
        /// </summary>
        public void FreeSelf(float delay)
        {
            this.InvokeDelayed(delay, () => PoolsManager.instance.FreeGO(gameObject));
        }

        internal void SetActivity(bool activity)
        {
            isFree = !activity;
            gameObject.SetActive(activity);
            OnSetActive?.Invoke(gameObject, activity);
        }
    }
}
