/*
 * Runs a spawner action as a reaction step and can then wait for the result. Activate picks one of
 * three nested coroutines by spawnCommand: enable an object, call a function, or spawn a random
 * prefab. Each coroutine asks the spawner to act at a randomly picked activation point and polls a
 * local flag each frame until the spawner's completion callback clears it. It then passes the
 * resulting object back through a callback. Activate stores that object and, if asked, hands it to
 * OnWaitForDeathForEnemy before setting isDone.
 */
using JG_Lib.Utility;
using JG_Lib.Utility.Wave;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WellaNor.Utility;

namespace JG_Lib.Interaction_System
{
    public class R_ControlEnemySpawner : Reaction
    {
        [Header("Common Settings")]
        [SerializeField] protected EnemySpawner spawner;
        [SerializeField] protected WaveType spawnCommand = WaveType.Spawner;
        [Tooltip("Used for the enabler, and the func caller")]
        [SerializeField] protected List<RandomizableGO> activationPoints = new List<RandomizableGO>();
        /// <summary>
        /// When true, Activate passes the object from the chosen behavior to OnWaitForDeathForEnemy
        /// and does not finish until that coroutine ends.
        /// </summary>
        [SerializeField] protected bool waitForSpawnedObjDeath;
        [Header("Spawner Settings")]
        [Tooltip("Used for spawner method only")]
        [SerializeField] protected bool setParent;
        [Tooltip("Used for spawner method only")]
        [SerializeField] List<RandomizableGO> rndPrefabs = new List<RandomizableGO>();
        [Header("Func Call")]
        [SerializeField] string func = "";
        protected override IEnumerator Activate()
        {
            // Without a spawner, the reaction is marked done at once, because every behavior below
            // dereferences spawner.
            if (!spawner)
            {
                isDone = true;
                yield break;
            }

            GameObject enemy = null;

            // The lambda writes into the captured local enemy, which is how the nested coroutines
            // return their object. If a behavior exits early, enemy stays null.
            Action<GameObject> gg = (s) =>
            {
                enemy = s;
            };

            ///get the spawn object

            switch (spawnCommand)
            {
                case WaveType.Enabler:
                    yield return StartCoroutine(EnablerBehavior(gg));
                    break;
                case WaveType.FuncCall:
                    yield return StartCoroutine(CallFuncBehavior(gg));
                    break;
                case WaveType.Spawner:
                    yield return StartCoroutine(SpawnBehavior(gg));
                    break;
                default:
                    // An unknown type only logs. Execution still goes on to the optional wait,
                    // with enemy null, and then to isDone.
                    Debug.LogWarning("Undefined State Please Investigate " + spawnCommand.ToString() + " : " + name, gameObject);
                    break;
            }

            if(waitForSpawnedObjDeath)
            {
                yield return StartCoroutine(OnWaitForDeathForEnemy(enemy));
            }

            isDone = true;
        }

        /// <summary>
        /// Virtual hook; this version ignores enemy and waits a single frame. A derived class can
        /// override it to wait on the object, and it may receive null.
        /// </summary>
        protected virtual IEnumerator OnWaitForDeathForEnemy(GameObject enemy)
        {
            yield return null;
        }

        protected override void SpecialInit()
        {
        }

        IEnumerator EnablerBehavior(Action<GameObject> onCompleted)
        {
            Transform activationPoint = GetActivationPoint();

            bool isEnabling = true;

            // The spawner calls the lambda when enabling completes. Until then the loop below
            // keeps this coroutine alive, so a callback that never fires keeps the reaction
            // running.
            GameObject enemy = spawner.EnableGameObject(activationPoint.gameObject, activationPoint, () =>
            {
                isEnabling = false;
            });

            while (isEnabling)
            {
                yield return null;
            }

            onCompleted?.Invoke(enemy);
        }

        IEnumerator CallFuncBehavior(Action<GameObject> onCompleted)
        {
            bool isCalling = true;
            Transform activationPoint = GetActivationPoint();

            // func is passed to the spawner as the name to call on the activation point's object.
            // Completion is signalled the same way as for the enabler.
            GameObject enemy =  spawner.CallFunc(activationPoint.gameObject, activationPoint, func, () =>
            {
                isCalling = false;
            });

            while(isCalling)
            {
                yield return null;
            }

            onCompleted?.Invoke(enemy);
        }

        IEnumerator SpawnBehavior(Action<GameObject> onCompleted)
        {
            // An empty list, or an invalid pick below, exits without calling onCompleted, so
            // Activate's enemy stays null.
            if (rndPrefabs.Count == 0)
            {
                yield break;
            }

            int index = rndPrefabs.GetRndElement();

            if (index == -1 || rndPrefabs[index] == null || rndPrefabs[index].GetGo == null)
            {
                yield break;
            }

            bool isSpawning = true;

            GameObject prefabUsed = rndPrefabs[index].GetGo;

            GameObject enemy =  spawner.SpawnGameObject(prefabUsed, GetActivationPoint(),
                setParent, () =>
                {
                    isSpawning = false;
                });

            while(isSpawning)
            {
                yield return null;
            }

            onCompleted?.Invoke(enemy);
        }

        /// <summary>
        /// Returns the spawner's own transform when no points are set or the random pick gives -1.
        /// Otherwise it returns the transform of the picked entry's object.
        /// </summary>
        Transform GetActivationPoint()
        {
            if (activationPoints.Count == 0)
            {
                ///no activation points, so we activate from our spawner location
                return spawner.transform;
            }

            int index = activationPoints.GetRndElement();

            if (index == -1)
            {
                return spawner.transform;
            }

            return activationPoints[index].GetGo.transform;
        }
    }
}
