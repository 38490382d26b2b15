/*
 * Runs a subclass action at one moment of an animator state: on enter, on exit, or once the
 * state's progress within a loop passes playPoint. JG_AnimatorUnityMessage is the concrete case,
 * and it forwards an event name through JG_AnimatorEvent.CallSendEvent. The OnTime bookkeeping
 * lives in two fields that are reset on each entry to the state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JG_Lib.Utility
{
    public abstract class JG_AnimatorPlayer : JG_AnimatorStateInfo
    {
        protected enum PlayOn
        {
            OnEnter,
            OnTime,
            OnExit
        }

        [SerializeField] protected PlayOn playOn;

        [Range(.0251f, 1f), SerializeField] protected float playPoint = .5f;

        [Tooltip(
            "in OnTime mode, set this to to true, for the event play only once, even if animation loops, note if we exist and re-enter we will be able to play again, even if this is true")]
        [SerializeField]
        protected bool playOnTimeOnlyOnce;

        /// <summary>
        /// Set once the action has fired in the current loop, or, with playOnTimeOnlyOnce, for the
        /// rest of this stay in the state.
        /// </summary>
        protected bool didPlayOnTime;

        protected int lastLoopCount;

        protected abstract void PlayBehavior(Animator animator);

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (playOn == PlayOn.OnEnter)
            {
                this.PlayBehavior(animator);
            }
            else
            {
                // Clearing here lets a fresh entry fire again even when playOnTimeOnlyOnce is set.
                didPlayOnTime = false;
                lastLoopCount = 0;
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            if (playOn == PlayOn.OnTime)
            {
                // Whole loops completed so far. For normalizedTime 2.7 this is 2, and the fraction
                // tested below is 0.7.
                int eachOneLoopCount = Mathf.FloorToInt(stateInfo.normalizedTime);
                // A new loop re-arms the action unless playOnTimeOnlyOnce is set.
                if (eachOneLoopCount != lastLoopCount)
                {
                    lastLoopCount = eachOneLoopCount;
                    if (!playOnTimeOnlyOnce)
                    {
                        didPlayOnTime = false;
                    }
                }

                if (didPlayOnTime)
                {
                    return;
                }

                // The test is strictly greater. With playPoint 0.5 the action fires on the first
                // update whose fraction exceeds 0.5, then once in each later loop if re-armed.
                if (stateInfo.normalizedTime - eachOneLoopCount > playPoint)
                {
                    didPlayOnTime = true;
                    PlayBehavior(animator);
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            if (playOn == PlayOn.OnExit)
            {
                PlayBehavior(animator);
            }
        }
    }

    public class JG_AnimatorUnityMessage : JG_AnimatorPlayer
    {
        [Header("Aniamtor Message Settings")] [SerializeField]
        private string eventName = "A_EventName";

        [SerializeField] private SendMessageOptions messageOptions;

        protected override void PlayBehavior(Animator animator)
        {
            JG_AnimatorEvent.CallSendEvent(animator, GetFullPathName, eventName, messageOptions, null);
        }
    }
}
