/*
 * Forwards this object's 3D trigger-stay messages to E_OnColliderStay subscribers; with none
 * subscribed, nothing happens.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator3DStay : MonoBehaviour
    {
        public event Action<Collider> E_OnColliderStay;
        private void OnTriggerStay(Collider other)
        {
            this.E_OnColliderStay?.Invoke(other);
        }
    }
}
