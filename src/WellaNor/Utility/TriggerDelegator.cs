/*
 * Concrete 3D trigger relay built on TriggerDelegatorBase. At Start the base calls the Prepare
 * methods for the enabled phases. Each one adds a receiver component to this object whose physics
 * trigger message feeds Enter, Stay or Exit. The overridden properties hand the base the
 * serialized UnityEvents, so listeners wired in the inspector receive the Collider.
 */
using UnityEngine;
using UnityEngine.Events;
using JG_Lib.Utility;

namespace WellaNor.Utility
{
    public class TriggerDelegator : TriggerDelegatorBase<Collider>
    {
        [SerializeField] private UnityColliderEvent onTriggerEnter = new UnityColliderEvent();
        [SerializeField] private UnityColliderEvent onTriggerStay = new UnityColliderEvent();
        [SerializeField] private UnityColliderEvent onTriggerExit = new UnityColliderEvent();

        public override UnityEvent<Collider> onTrigEnter => this.onTriggerEnter;
        public override UnityEvent<Collider> onTrigStay => this.onTriggerStay;
        public override UnityEvent<Collider> onTrigExit => this.onTriggerExit;

        protected override void PrepareDelegatorEnter()
        {
            base.gameObject.AddComponent<TriggerDelegator3DEnter>().E_OnColliderEntered += this.Enter;
        }

        protected override void PrepareDelegatorStay()
        {
            base.gameObject.AddComponent<TriggerDelegator3DStay>().E_OnColliderStay += this.Stay;
        }

        protected override void PrepareDelegatorExit()
        {
            base.gameObject.AddComponent<TriggerDelegator3DExit>().E_OnColliderExitted += this.Exit;
        }
    }
}
