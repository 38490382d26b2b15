/*
 * Plays a named animator state as an action started through ActionsScheduler and follows it from
 * IsStarting to IsRunning to IsOver by watching the "CustomAction" animator tag. On start it
 * applies the onEntered work of a Var_AIGeneralControlPair, and on end its onExitted work. The
 * pair given to PlayAnim is kept in lastUsedControl, and when that is empty defAiControl is used.
 */
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Serialization;
using WellaNor.Utility;

namespace JG_Lib.Characters
{
    public class UnitCustomAction : MonoBehaviour, ICharAction
    {
        [SerializeField]
        private Var_AIGeneralControlPair defAiControl;

        [ExposedScriptableObject]
        [SerializeField]
        private Var_AIGeneralControlPair lastUsedControl;

        public string defAnimStateName = "";
        public float fadeDur = 0.1f;

        [Header("Read Only")]
        public State state = State.IsOver;
        public bool useFixedTime = false;

        private string lastUsedAnimName = "";
        private Animator animator;
        private JG_AnimatorStateInfoCollector collector;
        private ActionsScheduler scheduler;

        /// <summary>
        /// Only fires the trigger; state becomes IsOver later in Update, once the tag disappears.
        /// </summary>
        public void Cancel()
        {
            if (animator.HasVariable("MoveActionForward")) animator.SetTrigger("MoveActionForward"); // cancelling legacy action, but preserving
        }

        /// <summary>
        /// For example, "UnitCustomAction_Roll" after playing a state named Roll.
        /// </summary>
        public string GetName => nameof(UnitCustomAction) + "_" + lastUsedAnimName;

        public bool isPlayingByTag => animator.IsAnimatorTag(ref collector, "CustomAction");

        private Var_AIGeneralControlPair GetControl => !lastUsedControl ? defAiControl : lastUsedControl;

        /// <summary>
        /// The references are fetched here, so calls made before the first enable find no animator.
        /// </summary>
        private void OnEnable()
        {
            animator = GetComponent<Animator>();
            scheduler = GetComponent<ActionsScheduler>();
        }

        private void Update()
        {
            switch (state)
            {
                case State.IsOver: return;
                // Waits for the tag to appear, because a crossfade takes frames; a state without
                // the tag never leaves IsStarting.
                case State.IsStarting:
                    if (isPlayingByTag)
                        state = State.IsRunning;
                    break;
                case State.IsRunning:
                    // The exit work runs once, on the frame the tag is first missing.
                    if (!isPlayingByTag)
                    {
                        state = State.IsOver;
                        if (GetControl)
                            GetControl.onExitted.ApplyWorkOn(gameObject);
                    }

                    break;
            }
        }

        public void PlayAnim() => PlayAnim(defAnimStateName, null);
        public void PlayAnim(string anim, Var_AIGeneralControlPair newControl)
        {
            // An empty name returns with nothing changed.
            if (string.IsNullOrEmpty(anim)) return;
            
            // Clears a pending trigger so that an earlier Cancel does not cut the new animation
            // short.
            if (animator.HasVariable("MoveActionForward"))
                animator.ResetTrigger("MoveActionForward");
            // Unknown state names are rejected before any state or control is touched.
            if (animator.GetAnimatorStateInfo(ref collector, anim) == null) return;
            
            // When a running action is replaced, the previous control's exit work is applied now,
            // because Update will never see that action end.
            if (state != State.IsOver && GetControl)
                GetControl.onExitted.ApplyWorkOn(gameObject);
            // Replaced even with null, which makes GetControl fall back to defAiControl.
            lastUsedControl = newControl;
            
            lastUsedAnimName = anim;
            state = State.IsStarting;
            if (GetControl) GetControl.onEntered.ApplyWorkOn(gameObject);
            // A negative fadeDur plays instantly; zero still goes through a crossfade.
            // CrossFadeInFixedTime reads fadeDur in seconds, while CrossFade reads it as a
            // normalised fraction of the state.
            if (fadeDur < 0)
            {
                animator.Play(anim);
            }
            else
            {
                if (useFixedTime)
                    animator.CrossFadeInFixedTime(anim, fadeDur);
                else
                    animator.CrossFade(anim, fadeDur);
            }
        }

        public void StartCustomAnimAction(Var_AIGeneralControlPair pair)
        {
            // The action is registered with the scheduler before the animation is requested.
            scheduler.StartAction(this);
            PlayAnim(defAnimStateName, pair);
        }
        
        public void StartCustomAnimAction(string animName, Var_AIGeneralControlPair pair)
        {
            scheduler.StartAction(this);
            PlayAnim(animName, pair);
        }

        public enum State
        {
            IsStarting,
            IsRunning,
            IsOver
        }
    }
}
