/*
 * Sets every active renderer under this object to cast shadows or not, according to castsShadows,
 * once at Start. With isDelayed on, the change first waits delay seconds of scaled time, so
 * children added before then are included.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

namespace WellaNor.Utility
{
    public class EnvShadowsController:MonoBehaviour
    {
        [SerializeField] private bool isDelayed = true;
        [SerializeField] private float delay = .1f;
        [SerializeField] private bool castsShadows;

        IEnumerator Start()
        {
            if (this.isDelayed)
            {
                yield return new WaitForSeconds(this.delay);
            }

            var rs = this.GetComponentsInChildren<Renderer>();
            foreach (var r in rs)
            {
                if (castsShadows)
                    r.shadowCastingMode = ShadowCastingMode.On;
                else
                    r.shadowCastingMode = ShadowCastingMode.Off;
            } 
            
        }
    }
}
