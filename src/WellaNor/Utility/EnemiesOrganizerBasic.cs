/*
 * Spawns objects through EnemySpawner at a fixed interval while active, switching itself off once
 * a set number of intervals has passed. Each spawn uses either a fixed entry of the spawnables
 * list or a random one, at a chosen transform or at this object. SetActivity starts and stops the
 * cycle and restarts the timer. The spawned count persists across SetActivity calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WellaNor.Utility
{

    //Use to spawn gameobjects from immidiate spawn point in specific times


    [RequireComponent(typeof(EnemySpawner))]
    public class EnemiesOrganizerBasic : MonoBehaviour
    {
        //Fields
        [SerializeField]
        private float timeBetweenSpawns = 1;
        [SerializeField]
        private int maxSpawnedEnemiesCount = 2;
        [SerializeField]
        private List<GameObject> spawnables = new();

        [Tooltip("Leave Empty to spawn on the self place")]
        [SerializeField]
        private Transform spawnPoint;


        [Tooltip("Leave as -1 to spawn one randomly")]
        [SerializeField]
        private int spawnIndex = -1;


        [Header("Read Only")]
        [SerializeField]
        private bool currActivity;
        [SerializeField]
        private float spawnTimer;
        [SerializeField]
        private int spawnedEnemiesCount;


        //Cache
        private EnemySpawner spawner;


        private void Start()
        {
            spawner = GetComponent<EnemySpawner>();
        }


        private void Update()
        {
            if (!currActivity)
                return;

            //Spawn according to time step & count
            spawnTimer += Time.deltaTime;
            // The timer is set back to 0 rather than reduced by the interval, so overshoot from a
            // long frame is dropped; with an interval of 1, spawns land on the first frame after
            // each full second.
            if (spawnTimer < timeBetweenSpawns)
                return;
            spawnTimer = 0;
            CreateGO();

            // The count rises after every elapsed interval, even when CreateGO spawned nothing
            // because the list was empty.
            spawnedEnemiesCount++;
            // For example, a cap of 2 spawns at about 1 s and 2 s after activation, then
            // deactivates.
            if (spawnedEnemiesCount >= maxSpawnedEnemiesCount)
                SetActivity(false);
        }


        //Functions
        public void CreateGO()
        {
            var go = GetSpawnable();
            if (!go)
                return;
            spawner.SpawnGameObject(go, GetSpawnPoint, false, null);
        }
        private GameObject GetSpawnable()
        {
            if (spawnables.Count == 0)
                return null;

            GameObject go = null;
            // With 3 spawnables and spawnIndex 5, the index is out of range, so Random.Range(0, 3)
            // picks 0, 1 or 2, because its integer upper bound is exclusive.
            if (spawnIndex < 0 || spawnIndex >= spawnables.Count)
            {
                //one randomly
                int rnd = Random.Range(0, spawnables.Count);
                Debug.Log("Rnd Index Is " + rnd);
                go = spawnables[rnd];
            }
            else
            {
                go = spawnables[spawnIndex];
            }

            return go;
        }

        private Transform GetSpawnPoint
        {
            get
            {
                // A missing or destroyed spawn point falls back to this object's own transform.
                if (!spawnPoint)
                    return transform;
                return spawnPoint;
            }
        }

        public void SetActivity(bool toState)
        {
            currActivity = toState;
            // Restarting the timer means a fresh activation always waits a full interval before
            // its first spawn.
            spawnTimer = 0;
        }

        public void SetSpawnPoint(Transform newSpawnPoint)
        {
            spawnPoint = newSpawnPoint;
        }
    }
}
