using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib
{
    /// <summary>
    /// Hands out copies of prefabs and takes them back when they are freed, so a freed copy is used
    /// again instead of instantiating a new one. Every copy carries a Poolable (added when the
    /// prefab has none).
    /// </summary>
    public class PoolsManager : Singleton<PoolsManager>
    {
        /// <summary>
        /// When the parent given to S_GetPoolable is applied: only when a copy is first made, or
        /// also each time a freed copy is handed out again.
        /// </summary>
        public enum SetParentMode { OnInstantiate, Both }

        readonly Dictionary<GameObject, Stack<Poolable>> pools = new Dictionary<GameObject, Stack<Poolable>>();

        /// <summary>
        /// The component T of an active copy of prefab at pos, a freed copy when there is one, else
        /// a new one. A freeAfter above 0 frees the copy after that many seconds. Null when the
        /// scene has no PoolsManager.
        /// </summary>
        public static T S_GetPoolable<T>(GameObject prefab, Vector3 pos, float freeAfter = -1, Transform parent = null,
            SetParentMode parentMode = SetParentMode.OnInstantiate, bool worldPositionStays = false) where T : Component
        {
            PoolsManager manager = instance;
            if (!manager)
                return null;

            Poolable copy = null;
            Stack<Poolable> pool = manager.GetPool(prefab);
            // Copies destroyed while they sat in the pool are skipped.
            while (!copy && pool.Count > 0)
                copy = pool.Pop();

            if (!copy)
            {
                GameObject go = Instantiate(prefab);
                copy = go.GetComponent<Poolable>();
                if (!copy)
                    copy = go.AddComponent<Poolable>();
                copy.prefab = prefab;
                go.transform.SetParent(parent, worldPositionStays);
            }
            else if (parentMode == SetParentMode.Both)
            {
                copy.transform.SetParent(parent, worldPositionStays);
            }

            copy.transform.position = pos;
            copy.SetActivity(true);

            if (freeAfter > 0)
                copy.FreeSelf(freeAfter);

            return copy.GetComponent<T>();
        }

        /// <summary>
        /// Deactivates a copy and keeps it for the next request of its prefab. Freeing a copy that
        /// is already free does nothing.
        /// </summary>
        public void FreeGO(GameObject go)
        {
            Poolable copy = go.GetComponent<Poolable>();
            if (copy.isFree)
                return;

            copy.SetActivity(false);

            if (copy.prefab)
                GetPool(copy.prefab).Push(copy);
        }

        Stack<Poolable> GetPool(GameObject prefab)
        {
            if (!pools.TryGetValue(prefab, out Stack<Poolable> pool))
            {
                pool = new Stack<Poolable>();
                pools[prefab] = pool;
            }
            return pool;
        }
    }
}
