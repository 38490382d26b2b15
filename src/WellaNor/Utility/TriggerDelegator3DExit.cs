/*
 * Forwards this object's 3D trigger-exit messages to E_OnColliderExitted subscribers; with none
 * subscribed, nothing happens.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator3DExit : MonoBehaviour
    {
        public event Action<Collider> E_OnColliderExitted;
        private void OnTriggerExit(Collider other)
        {
            this.E_OnColliderExitted?.Invoke(other);
        }
    }
}
