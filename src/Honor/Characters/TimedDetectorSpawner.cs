using JG_Lib.Utility;
using JG_Lib;
using UnityEngine;
using UnityEngine.Events;

namespace Honor.Characters
{
    /// <summary>
    /// makes an object (to put out like "attack") while the Trigger Delegator group has it's group filled, to make this more 
    /// juicy, I made the ticks (when ticks are done), so the time between is quicker the more time the group is filled.
    /// </summary>
    [RequireComponent(typeof(TriggerDelegatorsGroup))]
    public class TimedDetectorSpawner : MonoBehaviour
    {
        [Header("Core")]
        public UnityEvent onTicked;
        [SerializeField] private GameObject attackPrefab;
        [SerializeField] private Transform attacksSpawnPoint;

        [Header("Attacks")]
        [SerializeField] private float minAttackTime = 0.5f;
        [SerializeField] private float maxAttacktime = 2.5f;
        [SerializeField] private float changeAmount = 0.5f;

        [Header("Read Only")]
        [SerializeField] private float currAttackTime = 0f;
        [SerializeField] private float changeCounter = 0;

        public bool extHalt = false;
        //currAttackTime will be between our two attack times, starting at the max, and have a function that lerps it down when timed detector group is full.

        TriggerDelegatorsGroup group;

        private void Start()
        {
            group = GetComponent<TriggerDelegatorsGroup>();
            currAttackTime = maxAttacktime;
        }

        void Update()
        {
            if(extHalt)
            {
                return;
            }

            if (group.isFull)
            {
                FilledUpdate();
                return;
            }

            EmptyUpdate();
        }

        /// <summary>
        /// change counter 0 -> 1 over the time between attacks
        /// </summary>
        private void FilledUpdate()
        {
            // The counter fills in currAttackTime seconds; with defaults the intervals run 2.5,
            // 2.0, 1.5, 1.0, then stay at 0.5.
            changeCounter += Time.deltaTime / currAttackTime;
            if(changeCounter > 1)
            {
                MakeAttack();
                changeCounter = 0;

                // Each attack shortens the next interval by changeAmount, clamped to the min and
                // max times.
                currAttackTime -= changeAmount;
                currAttackTime = Mathf.Clamp(currAttackTime, minAttackTime, maxAttacktime);
            }
        }

        private void EmptyUpdate()
        {
            changeCounter -= Time.deltaTime / currAttackTime;
            // Once back at the maximum the counter is reset, so a refill always waits a whole
            // interval before the first attack.
            if (Mathf.Approximately(currAttackTime, maxAttacktime))
            {
                changeCounter = 0;
                return;
            }

            if(changeCounter < 0)
            {
                // While empty, every elapsed interval lengthens the next by changeAmount, so
                // slowing down takes as many steps as speeding up did.
                changeCounter = 1;

                currAttackTime += changeAmount;
                currAttackTime = Mathf.Clamp(currAttackTime, minAttackTime, maxAttacktime);
            }
        }


        private void MakeAttack()
        {
            onTicked.Invoke();

            if (!attackPrefab)
            {
                return;
            }

            GameObject attack = Instantiate(attackPrefab);
            attack.transform.position = attacksSpawnPoint.position;
            attack.transform.rotation = attacksSpawnPoint.rotation;
        }
    }
}
