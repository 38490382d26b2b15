/*
 * Spawns a configured list of enemies one after another in a coroutine, optionally waiting for
 * each to die, and reports start, stop and completion through UnityEvents. ActivateWave starts
 * BeginSpawning, which runs ProcessUnit for each non-null entry in list order; ProcessUnit waits
 * timeBefore, instantiates the prefab, picks a spawn point through GetSpawnPoint, and waits
 * timeAfter at the end. When an EnemySpawner is on the same object, the unit is handed to it and
 * the coroutine waits for its onUnitActivated callback, which it sees through the lastHasSpawed
 * flag. isRunning guards against overlapping runs and is cleared by StopWave, CompleteWave and
 * OnDisable.
 */
namespace JG_Lib.Utility
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using JG_Lib.Characters;

    public class EnemiesWave : MonoBehaviour
    {
        public enum SpawnMethod
        {
            Loop,
            PingPong,
            RND
        }

        public UnityEvent onWaveStarted;
        public UnityEvent onStopped;
        public UnityEvent onWaveCompleted;

        [SerializeField] private List<EnemiesWaveSpawnable> spawnables = new List<EnemiesWaveSpawnable>();
        [SerializeField] private SpawnMethod spawnMethd;
        [SerializeField] private GameObject spawnPointsHead;

        [SerializeField] private bool runOnEnable;
        public bool loopWave;

        [Header("Read Only")]
        [SerializeField] private int currPoint;
        /// <summary>
        /// In Loop and PingPong this holds the index the next call will use, not the one just used.
        /// </summary>
        [SerializeField] private int lastSpawnedPoint;
        /// <summary>
        /// Only PingPong changes this, setting -1 after the last child and 1 after the first; Loop
        /// also adds it to the index.
        /// </summary>
        [SerializeField] private int nextSpawnPointDir = 1;
        public bool isRunning;

        private Coroutine spawnCoro = null;
        private EnemySpawner s;

        private bool lastHasSpawed = false;

        #region //////////////////////// Unity Callbacks ////////////////////////////
        private void OnEnable()
        {
            this.s = GetComponent<EnemySpawner>();

            if (this.s)
            {
                // Subscribed on every enable and removed in OnDisable, so the handler is attached
                // once per enabled period.
                this.s.onUnitActivated += OnLastUnitActivated;
            }

            if (this.runOnEnable)
            {
                ActivateWave();
            }
        }

        private void OnDisable()
        {
            if (this.s)
            {
                this.s.onUnitActivated -= OnLastUnitActivated;
            }
            // Deactivating stops the spawning coroutines, so the wave can be activated again.
            this.isRunning = false;
        }
        #endregion

        public void ActivateWave()
        {
            // Stops a second spawning run from starting. StopWave, CompleteWave or a disable clears
            // the flag.
            if (this.isRunning)
                return;

            this.isRunning = true;

            this.onWaveStarted.Invoke();

            // An empty list still raises onWaveStarted, then completes at once without starting a
            // coroutine.
            if (this.spawnables.Count == 0)
            {
                CompleteWave();
                return;
            }

            Extentions.BeginCoro(this, ref this.spawnCoro, BeginSpawning(), true);
        }
        public void StopWave()
        {
            this.isRunning = false;

            // This also ends any ProcessUnit waiting on a spawn or a death; StopWave raises
            // onStopped but not onWaveCompleted.
            this.StopAllCoroutines();
            this.spawnCoro = null;

            this.onStopped.Invoke();
        }

        private IEnumerator BeginSpawning()
        {
            // Defers the first unit by one frame after activation.
            yield return 0;

            for (int i = 0; i < this.spawnables.Count; i++)
            {
                this.currPoint = i;

                EnemiesWaveSpawnable spawnable = this.spawnables[i];

                // Null entries are skipped without any delay.
                if (spawnable)
                {
                    yield return StartCoroutine(ProcessUnit(spawnable));
                }
            }

            CompleteWave();
        }
        private void OnLastUnitActivated()
        {
            this.lastHasSpawed = true;
        }

        private IEnumerator ProcessUnit(EnemiesWaveSpawnable spawnable)
        {
            yield return new WaitForSeconds(spawnable.timeBefore);

            if (!spawnable.go)
                yield break;

            GameObject go = Instantiate(spawnable.go);
            GameObject spawnPoint = GetSpawnPoint(spawnable);

            if (this.s)
            {
                go.SetActive(false);

                // Cleared before the hand-off so an activation from an earlier unit can't end this
                // wait; the loop then polls each frame until the spawner's callback sets it.
                this.lastHasSpawed = false;
                this.s.EnableGameObject(go, spawnPoint.transform);

                while (!this.lastHasSpawed)
                    yield return 0;
            }

            // Teleport
            if (spawnPoint)
            {
                go.transform.position = spawnPoint.transform.position;
                go.transform.rotation = spawnPoint.transform.rotation;
            }

            // Wait for death
            if (spawnable.waitTillDeath)
            {
                // Waiting happens only when ConnectToDeath returns true: isDead then becomes
                // false, the captured callback sets it back to end the per-frame poll, and the
                // callback is detached afterwards.
                bool isDead = true;

                System.Action<GameObject> onDeath = delegate (GameObject deadGo)
                {
                    isDead = true;
                };

                if (UnitBody.ConnectToDeath(go, onDeath))
                {
                    isDead = false;

                    while (!isDead)
                        yield return 0;

                    UnitBody.DisconnectFromDeath(go, onDeath);
                }
            }

            // Wait After Death
            yield return new WaitForSeconds(spawnable.timeAfter);
        }

        private GameObject GetSpawnPoint(EnemiesWaveSpawnable spawnable)
        {
            // Getting Spawn Point
            if (spawnable.spawnPoint)
            {
                return spawnable.spawnPoint;
            }

            GameObject spawnPoint = null;

            if (this.spawnMethd == SpawnMethod.RND)
            {
                // The integer overload of Random.Range excludes its upper bound, so the result is
                // always a valid child index.
                this.lastSpawnedPoint = Random.Range(0, this.spawnPointsHead.transform.childCount);
                spawnPoint = this.spawnPointsHead.transform.GetChild(this.lastSpawnedPoint).gameObject;
            }
            else if (this.spawnMethd == SpawnMethod.Loop)
            {
                spawnPoint = this.spawnPointsHead.transform.GetChild(this.lastSpawnedPoint).gameObject;

                this.lastSpawnedPoint += this.nextSpawnPointDir;

                // Example with three children: successive calls return children 0, 1, 2, 0, 1 and
                // so on.
                if (this.lastSpawnedPoint >= this.spawnPointsHead.transform.childCount)
                {
                    this.lastSpawnedPoint = 0;
                }
            }
            else if (this.spawnMethd == SpawnMethod.PingPong)
            {
                spawnPoint = this.spawnPointsHead.transform.GetChild(this.lastSpawnedPoint).gameObject;

                this.lastSpawnedPoint += this.nextSpawnPointDir;

                // Example with three children: calls return 0, 1, 2, 1, 0, 1, 2; an index of 3
                // turns back to 1, and an index of -1 turns forward to 1.
                if (this.lastSpawnedPoint >= this.spawnPointsHead.transform.childCount)
                {
                    this.nextSpawnPointDir = -1;
                    this.lastSpawnedPoint = this.spawnPointsHead.transform.childCount - 2;
                }

                if (this.lastSpawnedPoint < 0)
                {
                    this.nextSpawnPointDir = 1;
                    this.lastSpawnedPoint = 1;
                }

                // With a single child the bounce rules leave 1 here and the clamp brings it back
                // to 0, so that child is always used.
                this.lastSpawnedPoint = Mathf.Clamp(this.lastSpawnedPoint, 0, this.spawnPointsHead.transform.childCount - 1);
            }
            else
            {
                Debug.LogWarning("Undefined State, Investigate");
            }

            return spawnPoint;
        }
        private void CompleteWave()
        {
            // isRunning is cleared before onWaveCompleted so a handler can call ActivateWave again
            // without hitting the guard.
            this.isRunning = false;

            this.onWaveCompleted.Invoke();
        }
    }
}
