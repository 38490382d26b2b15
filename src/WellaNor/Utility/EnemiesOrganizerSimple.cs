/*
 * Forwards per-frame updates to a serialized Wave only while active, after initializing it with
 * the attached EnemySpawner in Start. Each spawn the wave reports is logged with the spawned
 * object as context. Activity starts from its serialized value and is changed only through
 * SetActivity.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    //Use to spawn gameobjects from specific points in a minimal timer every time


    [RequireComponent(typeof(EnemySpawner))]
    public class EnemiesOrganizerSimple : MonoBehaviour
    {
        //Fileds
        [SerializeField]
        private Wave wave = new();


        //inspector
        [Header("Read Only")]
        [SerializeField]
        private bool activity;


        //cache
        private EnemySpawner spawner;


        #region Unity Functions

        private void Start()
        {
            spawner = GetComponent<EnemySpawner>();

            // Init runs before the wave can be updated, because Update only forwards calls and
            // Start precedes the first Update.
            wave.Init(spawner);

            //listeners
            wave.onSpawned += OnEnemySpawned;
        }


        private void Update()
        {
            if (activity)
                wave.Update();
        }

        #endregion

        //Functions
        public void SetActivity(bool newActivity)
        {
            activity = newActivity;
        }

        private void OnEnemySpawned(Wave wave, GameObject enemyGO)
        {
            Debug.Log("Enemy Has Spawned  :: " + enemyGO.name , enemyGO);
        }
    }
}
