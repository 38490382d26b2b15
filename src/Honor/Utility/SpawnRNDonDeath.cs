/*
 * Runs the random spawner once for each death event of any UnitBody on this object or its
 * children.
 */
using JG_Lib.Characters;
using JG_Lib.Utility;
using UnityEngine;

namespace Honor.Utility
{
    [RequireComponent(typeof(UnitBody))]
    public class SpawnRNDOnDeath : SpawnRND
    {
        private UnitBody[] controllers = new UnitBody[0];
        private void Awake()
        {
            // Includes inactive children, and runs before OnEnable, so the subscriptions made
            // there see the filled array.
            controllers = GetComponentsInChildren<UnitBody>(true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            foreach (var item in controllers)
            {
                item.E_OnDeath += OnZeroHealth;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            foreach (var item in controllers)
            {
                // Bodies already destroyed are skipped when unsubscribing.
                if (item)
                {
                    item.E_OnDeath -= OnZeroHealth;
                }
            }
        }

        private void OnZeroHealth(GameObject go)
        {
            RunSpawner();
        }
    }
}
