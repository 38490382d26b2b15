/*
 * Provides the 3D form of the arrow: velocity lives on a Rigidbody, the travel direction is the
 * local forward axis, arc gravity comes from a ConstantForce, and its listed colliders are turned
 * on and off to gate trigger detection, with trigger hits handed to the base class.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using JG_Lib;

namespace WellaNor.Utility
{
    [RequireComponent(typeof(ConstantForce))]
    [RequireComponent(typeof(Rigidbody))]
    public class Arrow : AbsArrow
    {
        Rigidbody rb3d;
        ConstantForce cf;
        [SerializeField] List<Collider> detectionCols = new List<Collider>();

        protected override Vector3 Velocity
        {
            get => rb3d.velocity;
            set => rb3d.velocity = value;
        }
        /// <summary>
        /// Used as the flight direction in ToLocalForward mode and as the fallback look-ahead when
        /// no marker exists.
        /// </summary>
        protected override Vector3 DefMoveVector => transform.forward;
        protected override string basicTargetPrefabName => "ArrowBasicTarget";
        protected override string homingTargetPrefabName => "ArrowHomingTarget";

        protected override Quaternion LookRotation(Vector3 v)
            => Quaternion.LookRotation(v);

        public override void SetConstantForce(Vector3 force)
        {
            cf.force = force;
        }

        /// <summary>
        /// Runs when the component is added or reset in the editor: rigidbody gravity is turned off
        /// so arc flight only feels the ConstantForce set by the base class, and continuous
        /// collision detection lowers the chance of a fast arrow passing through thin triggers.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            Rigidbody rb = gameObject.GetComponent<Rigidbody>();
            rb.useGravity = false;
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
            ConstantForce cf = gameObject.GetComponent<ConstantForce>();
            // Collects every collider on this object and its children as the set switched by
            // ApplyActivityOnDetectionCols.
            detectionCols = GetComponentsInChildren<Collider>().ToList();
        }

        protected override void Awake()
        {
            base.Awake();
            cf = GetComponent<ConstantForce>();
            rb3d = GetComponent<Rigidbody>();

            //protection
            if (detectionCols.Count == 0)
                detectionCols = GetComponentsInChildren<Collider>().ToList();
        }

        protected override void MoveRotation(Quaternion targetRot)
        {
            rb3d.MoveRotation(targetRot);
        }

        protected override void SetRad(GameObject basicTarget, float basicTargetRad)
        {
            basicTarget.transform.SetRad(basicTargetRad);
        }

        private void OnTriggerEnter(Collider other)
        {
            ProcessTriggerEnter(other.gameObject);
        }

        protected override void ApplyActivityOnDetectionCols(bool activity)
        {
            detectionCols.ForEach((c) => c.enabled = activity);
        }
    }
}
