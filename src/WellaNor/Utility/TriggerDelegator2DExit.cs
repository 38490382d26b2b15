/*
 * Forwards this object's 2D trigger-exit messages to E_OnColliderExitted subscribers; with none
 * subscribed, the message is dropped.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator2DExit : MonoBehaviour
    {
        public event Action<Collider2D> E_OnColliderExitted;
        private void OnTriggerExit2D(Collider2D other)
        {
            this.E_OnColliderExitted?.Invoke(other);
        }
    }
}
