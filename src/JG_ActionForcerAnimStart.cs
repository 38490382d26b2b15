/*
 * Forces the action from entry until the animator reports one of the named states as running, then
 * stops forcing for the rest of that action. It keeps its own animator field, separate from the
 * base class cache, and turns the base timeout on in its constructor.
 */
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;

    public class JG_ActionForcerAnimStart : JG_ActionForcer
    {
        public override ActionForcerType forcerType => ActionForcerType.ByAnimStart;
        public string[] animToWaitFor = new string[0];
        Animator animator;
        /// <summary>
        /// Latch set on entry and cleared once a state is seen or the action exits.
        /// </summary>
        bool isDetecting;

        public JG_ActionForcerAnimStart(params string[] animToWaitFor) { 
            usesTimeout = true;
            this.animToWaitFor = animToWaitFor;
        }

        protected override void I_OnEnterAction(GameObject go) {
            isDetecting = true;
            if (animator == null || animator.gameObject.activeInHierarchy == false) {
                animator = FindAnimatorInChildren(go, ref animator);
            }
        }

        protected override bool I_IsForcing(GameObject go) {
            if (!isDetecting) { return false; }
            if(!animator) { return false; }

            // With no names to wait for, nothing is ever forced.
            if(animToWaitFor == null || animToWaitFor.Length == 0) { return false; }
            if (!animator.IsAnimStateRunning(ref collector, animToWaitFor)) {
                return true;
            }
            // Once a listed state runs, later calls return false even if that animation ends.
            isDetecting = false;
            return false;
        }

        protected override void I_OnUpdate(GameObject go) {
        }

        public override void OnExitAction(GameObject go) {
            isDetecting = false;
        }
    }
