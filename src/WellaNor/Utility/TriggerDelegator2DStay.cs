/*
 * Forwards this object's 2D trigger-stay messages to E_OnColliderStay subscribers; with none
 * subscribed, nothing happens.
 */
using System;
using UnityEngine;

namespace WellaNor.Utility
{
    public class TriggerDelegator2DStay : MonoBehaviour
    {
        public event Action<Collider2D> E_OnColliderStay;
        private void OnTriggerStay2D(Collider2D other)
        {
            this.E_OnColliderStay?.Invoke(other);
        }
    }
}
