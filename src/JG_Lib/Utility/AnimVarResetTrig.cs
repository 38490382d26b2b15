/*
 * Clears animator triggers at chosen moments of an animator state. The state-machine behaviour
 * passes its enter, update and exit callbacks to a serializable data object. That object checks
 * whether the moment is in its playTime list and, if so, resets every trigger name it holds. The
 * data class keeps no reference to the animator, so each call passes the animator in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class AnimVarResetTrigData
    {
        public enum PlayTime
        {
            Enter,
            Update,
            Exit
        }

        /// <summary>
        /// Defaults to Enter only. A moment listed twice still resets once per callback, since only
        /// Contains is checked.
        /// </summary>
        [SerializeField]
        private List<PlayTime> playTime = new List<PlayTime>() { PlayTime.Enter };

        [SerializeField] private List<string> trigName = new List<string>() { "StrongAttack" };

        /// <summary>
        /// The given name is appended after the default StrongAttack entry, so this constructor
        /// yields two trigger names, not one.
        /// </summary>
        public AnimVarResetTrigData(string trigName)
        {
            this.trigName.Add(trigName);
        }

        public AnimVarResetTrigData()
        {
        }

        public void OnStateEnter(Animator animator)
        {
            if (playTime.Contains(PlayTime.Enter))
            {
                ResetTrig(animator);
            }
        }

        public void OnStateUpdate(Animator animator)
        {
            if (playTime.Contains(PlayTime.Update))
            {
                ResetTrig(animator);
            }
        }

        public void OnStateExit(Animator animator)
        {
            if (playTime.Contains(PlayTime.Exit))
            {
                ResetTrig(animator);
            }
        }

        private void ResetTrig(Animator animator)
        {
            foreach (var eachTrig in trigName)
            {
                animator.ResetTrigger(eachTrig);
            }
        }
    }

    public class AnimVarResetTrig : StateMachineBehaviour
    {
        /// <summary>
        /// Built with the name StrongName, so until saved data replaces it the list reads
        /// StrongAttack, StrongName.
        /// </summary>
        [SerializeField]
        private AnimVarResetTrigData trig = new AnimVarResetTrigData("StrongName");

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            trig.OnStateEnter(animator);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            trig.OnStateUpdate(animator);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            trig.OnStateExit(animator);
        }
    }
}
