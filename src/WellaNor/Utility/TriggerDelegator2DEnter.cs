/*
 * Forwards this object's 2D trigger-enter messages to E_OnColliderEntered subscribers; with none
 * subscribed, the message is dropped.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator2DEnter : MonoBehaviour
    {
        public event Action<Collider2D> E_OnColliderEntered;
        private void OnTriggerEnter2D(Collider2D other)
        {
            this.E_OnColliderEntered?.Invoke(other);
        }
    }
}
