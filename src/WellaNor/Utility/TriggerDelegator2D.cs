/*
 * The same relay as the 3D version, but for Collider2D. At Start each enabled phase adds a 2D
 * receiver component to this object and routes its 2D trigger message into the base's Enter, Stay
 * or Exit. Those then invoke the serialized UnityEvents exposed here.
 */
using UnityEngine;
using UnityEngine.Events;
using JG_Lib.Utility;

namespace WellaNor.Utility
{
    public class TriggerDelegator2D : TriggerDelegatorBase<Collider2D>
    {
        [Header("Events")]
        [SerializeField] private UnityCollider2DEvent onTriggerEnter = new UnityCollider2DEvent();
        [SerializeField] private UnityCollider2DEvent onTriggerStay = new UnityCollider2DEvent();
        [SerializeField] private UnityCollider2DEvent onTriggerExit = new UnityCollider2DEvent();

        public override UnityEvent<Collider2D> onTrigEnter => this.onTriggerEnter;
        public override UnityEvent<Collider2D> onTrigStay => this.onTriggerStay;
        public override UnityEvent<Collider2D> onTrigExit => this.onTriggerExit;

        /// <summary>
        /// The receiver sits on this same GameObject, so it gets the trigger messages Unity sends
        /// to this object. Each call adds a new receiver.
        /// </summary>
        protected override void PrepareDelegatorEnter()
        {
            base.gameObject.AddComponent<TriggerDelegator2DEnter>().E_OnColliderEntered += this.Enter;
        }

        protected override void PrepareDelegatorStay()
        {
            base.gameObject.AddComponent<TriggerDelegator2DStay>().E_OnColliderStay += this.Stay;
        }

        protected override void PrepareDelegatorExit()
        {
            base.gameObject.AddComponent<TriggerDelegator2DExit>().E_OnColliderExitted += this.Exit;
        }
    }
}
