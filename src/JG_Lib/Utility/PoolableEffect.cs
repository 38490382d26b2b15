using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Utility
{
    [RequireComponent(typeof(Poolable))]
    // simple component that get attached to a poolable will free it after a seconds it is active
    public class PoolableEffect : MonoBehaviour
    {
        [SerializeField]
        private int freeTime = 3; //  amount of time for this effect to be alive, and then return to pool  
        [SerializeField]
        private ParticleSystem ps; // VFX particle
        [SerializeField]
        private GameObject sfx;
        private Poolable poolable;
        void Awake()
        {
            poolable = GetComponent<Poolable>();
            poolable.OnSetActive += OnSetActive;
        }

        private void OnSetActive(GameObject poolable, bool activity)
        {
            // Each activation starts a coroutine that frees the object after freeTime whole
            // seconds of scaled time.
            if (activity)
                StartCoroutine(AutoDisable());
            if (activity)
            {
                if (ps)
                    ps.Play(true);
            }
            else
            {
                // Stop(true) also stops child particle systems; both ps and sfx are optional.
                if (ps)
                    ps.Stop(true);
            }

            if (sfx)
                sfx.SetActive(activity);
        }

        private IEnumerator AutoDisable()
        {
            yield return new WaitForSeconds(freeTime);
            // Returns the object through PoolsManager rather than through its own Poolable.
            Singleton<PoolsManager>.instance.FreeGO(gameObject);
        }
    }
}
