/*
 * Provides the 2D form of the arrow on a Rigidbody2D and ConstantForce2D, travelling along its
 * local right axis. Vector3 values passed to the body lose their z part, and rotations are built
 * so the right axis follows the flight direction after a configurable offset.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using JG_Lib;

namespace WellaNor.Utility
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(ConstantForce2D))]
    public class Arrow2D : AbsArrow
    {
        Rigidbody2D rb2d;
        ConstantForce2D cf;

        [Header("Arrow 2D Settings")]
        [SerializeField] float angleOffset = 90;
        [SerializeField] List<Collider2D> detectionCols2D = new List<Collider2D>();

        protected override Vector3 Velocity
        {
            get => rb2d.velocity;
            set => rb2d.velocity = value;
        }
        protected override Vector3 DefMoveVector => transform.right;
        protected override string basicTargetPrefabName => "ArrowBasicTarget2D";
        protected override string homingTargetPrefabName => "ArrowHomingTarget2D";

        protected override Quaternion LookRotation(Vector3 v)
        {
            // LookRotation with forward as Vector3.forward turns local up toward v; the extra z
            // rotation of angleOffset then turns the sprite so the intended axis leads.
            return Quaternion.LookRotation(Vector3.forward, v) * Quaternion.Euler(0, 0, angleOffset);
        }

        protected override void Reset()
        {
            base.Reset();

            Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
            // Gravity scale zero leaves arc flight to the ConstantForce2D, and NeverSleep keeps
            // the body simulated while slow near the top of an arc.
            rb.gravityScale = 0;
            rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            ConstantForce2D cf = gameObject.GetComponent<ConstantForce2D>();
            rb.sleepMode = RigidbodySleepMode2D.NeverSleep;

            detectionCols2D = GetComponentsInChildren<Collider2D>().ToList();
        }

        protected override void Awake()
        {
            base.Awake();

            rb2d = GetComponent<Rigidbody2D>();
            cf = GetComponent<ConstantForce2D>();

            // An empty serialized list is refilled at runtime from child 2D colliders so detection
            // can still be gated.
            if (detectionCols2D.Count == 0)
                detectionCols2D = GetComponentsInChildren<Collider2D>().ToList();
        }

        public override void SetConstantForce(Vector3 force)
        {
            cf.force = force;
        }

        protected override void MoveRotation(Quaternion targetRot)
        {
            rb2d.MoveRotation(targetRot);
        }

        protected override void SetRad(GameObject target, float rad)
        {
            target.transform.SetRad2D(rad);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            ProcessTriggerEnter(other.gameObject);
        }

        protected override void ApplyActivityOnDetectionCols(bool activity)
        {
            detectionCols2D.ForEach((d) => d.enabled = activity);
        }
    }
}
