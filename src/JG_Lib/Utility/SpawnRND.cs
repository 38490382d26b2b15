using System.Collections.Generic;
using UnityEngine;
using WellaNor.Utility;

namespace JG_Lib.Utility
{
    /// <summary>
    /// RunSpawner makes one copy of a prefab picked by weight, at spawnPoint (this object when
    /// empty). Subclasses decide when it runs.
    /// </summary>
    public class SpawnRND : MonoBehaviour
    {
        [SerializeField] List<RandomizableGO> spawnables = new List<RandomizableGO>();
        [Tooltip("Leave empty to spawn at this object")]
        [SerializeField] Transform spawnPoint;

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public void RunSpawner()
        {
            int index = spawnables.GetRndElement();
            if (index < 0)
                return;

            Transform point = spawnPoint ? spawnPoint : transform;
            Instantiate(spawnables[index].GetGo, point.position, point.rotation);
        }
    }
}
