/*
 * Toggles a GameObject's active state twice around a particle effect. DoSequenceSwitch flips it at
 * once, then a coroutine flips it back after the particle system stops playing and extraTimeDelay
 * seconds pass. The coroutine handle doubles as a lock, so a second sequence requested before the
 * first finishes is refused and only logged. With ignoreFirstSwitch, the first call to either
 * public method does nothing but consume that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib
{
    public class GoSwitcherParticle : MonoBehaviour
    {
        [SerializeField] private GameObject go;
        [SerializeField] private ParticleSystem ps;
        [SerializeField] private bool ignoreFirstSwitch = false;
        [SerializeField] private float extraTimeDelay = 0.1f;
        [SerializeField] private bool doDebug = true;
        /// <summary>
        /// Non-null exactly while DoDelayedSwitch is pending; the coroutine clears it after its
        /// final switch.
        /// </summary>
        private Coroutine delayedSwitch;
        private bool didSwitchOnce;

        private void Reset()
        {
            go = gameObject;
            ps = GetComponentInChildren<ParticleSystem>();
        }
        public void DoSequenceSwitch()
        {
            if (ignoreFirstSwitch && !didSwitchOnce) 
            {
                didSwitchOnce = true;
                return;
            }
            if (delayedSwitch != null) 
            {
                // Reads the grandparent when this object has a parent.
                var obj = transform.parent != null ? transform.parent.parent : null;
                if (obj != null) 
                {
                    var name = obj.name;
                    if (doDebug)
                    {
                        Debug.Log("Trying to do, delayed switch very quickly, did not apply switch on " + name, obj);
                    }
                }
                else 
                {
                    var debug = "Trying to do, delayed switch very quickly, did not apply switch on ";
                    if (doDebug)
                    {
                        Debug.Log(debug, gameObject);
                    }
                }
                return;
            }
            DoSwitch();
            delayedSwitch = StartCoroutine(DoDelayedSwitch());
        }
        public void DoSwitch()
        {
            if (ignoreFirstSwitch && !didSwitchOnce)
            {
                didSwitchOnce = true;
                return;
            }
            go.SetActive(!go.activeSelf);
        }
        IEnumerator DoDelayedSwitch()
        {
            // Waiting one frame first lets a particle system started in the same frame report
            // isPlaying before the wait checks it.
            yield return 0;
            yield return new WaitUntil(() => ps.isPlaying == false);
            yield return new WaitForSeconds(extraTimeDelay);
            DoSwitch();
            delayedSwitch = null;
        }
    }
}
