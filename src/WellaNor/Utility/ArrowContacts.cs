/*
 * Turns an arrow's lifecycle events into configured reactions: setup, basic-target, homing-target
 * and stop each play an event collection, and the chosen ones spawn a pooled effect, optionally
 * parented to a body piece of the arrow's target. On stop it can also free the arrow back to its
 * pool, or destroy it, after a delay. It needs an AbsArrow on the same object and subscribes while
 * enabled.
 */
using UnityEngine;
using UnityEngine.Serialization;
using JG_Lib;
using JG_Lib.Utility;

namespace WellaNor.Utility
{
    public class ArrowContacts : MonoBehaviour
    {
        [SerializeField] UnitEventsCollection onHomingTarget;
        [SerializeField] UnitEventsCollection onBasicTarget;
        [SerializeField] UnitEventsCollection onSetup;
        [SerializeField] UnitEventsCollection onStopped;

        [Tooltip("Time until the effects that are spawned die out (or get freed)")]
        [FormerlySerializedAs("colAutoDeathTime")]
        [SerializeField] float colEffectCleanUpTime = 2;
        [Tooltip("Position where we spawn effects")]
        [SerializeField] Transform effectsSpawnPoint;
        [SerializeField] bool makeEffectOnHoming;
        [SerializeField] bool makeEffectOnBasic;
        [SerializeField] bool makeEffectOnStopped;
        [SerializeField] GameObject collisionEffect;
        [SerializeField] bool attachCollisionEffect;
        [SerializeField] BodyPieceType attachPosition;
        [SerializeField] string customAttachPosition = "";

        public bool freeOnStopped = true;
        /// <summary>
        /// Seconds before the arrow is freed or destroyed once stopped, letting stop effects play
        /// on the visible arrow.
        /// </summary>
        [SerializeField] float timeBeforeFreeing = 10;

        AbsArrow arrow;

		private void OnEnable()
		{
            // The arrow is fetched on every enable, so OnDisable unsubscribes from the same
            // instance this enable subscribed to.
            arrow = GetComponent<AbsArrow>();
            arrow.E_OnHomingTarget += OnHomingTargetReached;
            arrow.E_OnBasicTarget += OnBasicTarget;
            arrow.E_OnSetUp += OnSetup;
            arrow.E_OnStopped += OnStopped;
        }

		private void OnDisable()
		{
            arrow.E_OnHomingTarget -= OnHomingTargetReached;
            arrow.E_OnBasicTarget -= OnBasicTarget;
            arrow.E_OnSetUp -= OnSetup;
            arrow.E_OnStopped -= OnStopped;
		}

		private void OnHomingTargetReached(GameObject arrow)
        {
            if (makeEffectOnHoming) MakeCollisionEffect();
            onHomingTarget?.PlayEvents();
        }

        private void OnBasicTarget(GameObject arrow)
        {
            if (makeEffectOnBasic) MakeCollisionEffect();
            onBasicTarget?.PlayEvents();
        }

        private void OnSetup(GameObject arrow)
        {
            onSetup?.PlayEvents();
        }

        private void OnStopped(GameObject arrow)
        {
            if (makeEffectOnStopped) MakeCollisionEffect();

            onStopped?.PlayEvents();

            if (freeOnStopped)
            {
                // A Poolable component decides between returning to the pool and a timed Destroy.
                if (GetComponent<Poolable>()) GetComponent<Poolable>().FreeSelf(timeBeforeFreeing);
                else Destroy(gameObject, timeBeforeFreeing);
            }
        }

        private void MakeCollisionEffect()
        {
            if (!collisionEffect) return;
            // Position and rotation are set again after spawning, which also covers a reused
            // pooled effect.
            Transform effect = PoolsManager.S_GetPoolable<Transform>(collisionEffect, effectsSpawnPoint.position, colEffectCleanUpTime, null, PoolsManager.SetParentMode.OnInstantiate, false);
            effect.transform.position = effectsSpawnPoint.position;
            effect.transform.rotation = effectsSpawnPoint.rotation;
            if (attachCollisionEffect)
            {
                // An arrow set up with only a position has no target, so its effect stays unparented.
                Transform bodyPiece = arrow.GetActualRefTarget ? CharaBodyPiece.GetPieceFrom(arrow.GetActualRefTarget, attachPosition, customAttachPosition) : null;

                // If no body piece is found the effect is parented to the target transform itself.
                Transform bodyPieceTrans = bodyPiece != null ? bodyPiece.transform : arrow.GetActualRefTarget;
                effect.transform.SetParent(bodyPieceTrans);
            }
        }
    }
}
