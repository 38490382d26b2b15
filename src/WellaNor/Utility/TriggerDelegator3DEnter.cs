/*
 * Forwards this object's 3D trigger-enter messages to E_OnColliderEntered subscribers; with none
 * subscribed, nothing happens.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator3DEnter : MonoBehaviour
    {
        public event Action<Collider> E_OnColliderEntered;
        private void OnTriggerEnter(Collider other)
        {
            this.E_OnColliderEntered?.Invoke(other);
        }
    }
}
