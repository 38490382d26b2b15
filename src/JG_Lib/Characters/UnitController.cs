/*
 * Abstract base for units that keeps an awake/sleep flag and moves the unit between a set of
 * default states: hurt, death, sleep, wake-up, out-of-hurt, revive, behaviour entry point and
 * idle-only. Each state slot in defStatesCol gets a defType delegate in I_Awake from the GetDef
 * methods, and ModifyDefStates and CleanUpOverridedStates set and clear its overridableType.
 * OnEnable and OnEnableDelayed pick the starting state from the idleOnly, hurt, death and
 * startSleeping flags. I_Update times the exit from the hurt state. SetAwakeState, WakeUp and
 * GoToSleep set the animator flag, raise E_OnAwakeStateUpdated and transition.
 */
using System;
using DG.Tweening;
using JG_Lib.Utility;
using UnityEngine;
using Random = UnityEngine.Random;

namespace JG_Lib.Characters
{
    public abstract class UnitController : UnitBody
    {
        /// <summary>
        /// Read on enable: when it is set and idleOnly is not, the unit is put to sleep, and with
        /// autoWakeUp set it is woken autoWakeUpDelay seconds later.
        /// </summary>
        public bool startSleeping = false;
        /// <summary>
        /// When set, enabling wakes the unit straight into IdleOnlyState, and recovery from hurt
        /// also returns there.
        /// </summary>
        public bool idleOnly = false;

        [Tooltip("used to delay leaving the hurt state, starts counting after the hurt animation is complete")]
        public float hurtStateDur = 0.1f;

        /// <summary>
        /// When false, OnNoKillDamageContact does not enter HurtState and I_Update does not time
        /// the way out of it.
        /// </summary>
        [SerializeField] protected bool handleHurtBySelf = true;
        [SerializeField] protected bool autoWakeUp = false;

        /// <summary>
        /// Compares the runtime type of the current state object with the type IdleOnlyState
        /// resolves to, and is false when no state is active.
        /// </summary>
        public bool isIdleOnly => GetCurrStateObj != null && GetCurrStateObj.GetType() == IdleOnlyState.GetTransitionType();

        [Header("Sleep")] [SerializeField] protected string idleState = "Idle";
        [SerializeField] protected string sleepState = "Sleep";

        [SerializeField] protected float autoWakeUpDelay = 1.0f;

        private bool m_isAwake = false;
        /// <summary>
        /// Raised with this GameObject and the new value before isAwake changes and before the
        /// transition, so a handler that reads isAwake still sees the old value.
        /// </summary>
        public event Action<GameObject, bool> E_OnAwakeStateUpdated;

        /// <summary>
        /// Set on non-lethal damage and cleared by I_Update once the hurt timer completes.
        /// </summary>
        public bool WasHurt { get; set; } = false;
        public bool isAwake
        {
            // A unit flagged awake still reads as asleep whenever IsSleepingByAnimTag returns
            // true.
            get => m_isAwake && !IsSleepingByAnimTag(); // Doesn't really handle the case of "Just Sleeping"
            private set => m_isAwake = value;
        }

        /// <summary>
        /// Every one of these properties forwards to a slot of the single defStatesCol.
        /// </summary>
        public ComplexState WakeUpState => defStatesCol.WakeUpState;
        public ComplexState HurtState => defStatesCol.HurtState;
        public ComplexState DeathState => defStatesCol.DeathState;
        public ComplexState SleepState => defStatesCol.SleepState;
        public ComplexState OutOfHurtState => defStatesCol.OutOfHurtState;
        public ComplexState ReviveState => defStatesCol.ReviveState;
        public ComplexState BehaviorEntryPointState => defStatesCol.BehaviorEntryPointState;
        public ComplexState IdleOnlyState => defStatesCol.IdleOnlyState;

        [Header("Default States")]
        [Tooltip("overridableState >> inspectableState >> defState this is the order of priority of the states first one is highest priority")]
        public ComplexStatesCollection defStatesCol = new ComplexStatesCollection();

        #region Inner Properties

        /// <summary>
        /// Hooked in as delegates in I_Awake, so they are called when a state type is needed and
        /// not once at startup.
        /// </summary>
        protected abstract Type GetDefHurtState();
        protected abstract Type GetDefDeathState();
        protected abstract Type GetDefSleepState();
        protected abstract Type GetDefWakeUpState();
        protected abstract Type GetDefOutOfHurtState();

        /// <summary>
        /// Revive resolves to whatever WakeUpState resolves to at call time, including an override
        /// set through ModifyDefStates.
        /// </summary>
        protected virtual Type GetDefReviveState() => WakeUpState.GetTransitionType();
        protected virtual Type GetDefIdleOnlyState() => typeof(AI_ReactionControlledState);
        /// <summary>
        /// Evaluated on request, so clearing idleOnly later switches the entry point to the wake-up
        /// state.
        /// </summary>
        protected virtual Type GetDefBehaviorEntryPointState() => idleOnly ? IdleOnlyState.GetTransitionType() : WakeUpState.GetTransitionType();

        #endregion

        /// used for the AiSO to change the default states and set new ones needs to be cleaned up at the ClearandResetStates function in ClearActiveData method, so that we can use new ones next time
        public void ModifyDefStates(Type hurtState, Type deathState, Type sleepState, Type wakeUpState, Type outOfHurtState, 
            Type reviveState, Type behaviorEntryPointState)
        {
            //overridableState >> inspectableState >> defState
            HurtState.overridableType = () => hurtState;
            DeathState.overridableType = () => deathState;
            SleepState.overridableType = () => sleepState;
            WakeUpState.overridableType = () => wakeUpState;
            OutOfHurtState.overridableType = () => outOfHurtState;
            ReviveState.overridableType = () => reviveState;
            BehaviorEntryPointState.overridableType = () => behaviorEntryPointState;
        }

        /// <summary>
        /// IdleOnlyState is changed neither here nor in ModifyDefStates.
        /// </summary>
        public virtual void CleanUpOverridedStates()
        {
            HurtState.overridableType = null;
            DeathState.overridableType = null;
            SleepState.overridableType = null;
            WakeUpState.overridableType = null;
            OutOfHurtState.overridableType = null;
            ReviveState.overridableType = null;
            BehaviorEntryPointState.overridableType = null;
        }

        protected override void I_Awake()
        {
            // The delegates are assigned before base.I_Awake runs.
            HurtState.defType = GetDefHurtState;
            DeathState.defType = GetDefDeathState;
            SleepState.defType = GetDefSleepState;
            WakeUpState.defType = GetDefWakeUpState;
            OutOfHurtState.defType = GetDefOutOfHurtState;
            ReviveState.defType = GetDefReviveState;
            BehaviorEntryPointState.defType = GetDefBehaviorEntryPointState;
            IdleOnlyState.defType = GetDefIdleOnlyState;
            
            base.I_Awake();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Idle-only units skip the hurt and death checks entirely.
            if (idleOnly)
            {
                SetAwakeState(true, true);
                TransitionToState(IdleOnlyState);
                return;
            }

            // Hurt is checked before death, so a unit that is both hurting and dead ends in
            // DeathState.
            if (IsHurting) TransitionToState(HurtState);
            if (isDead) TransitionToState(DeathState);
            // A hurt but living unit passes this check, so, for example with startSleeping true,
            // SetAwakeState(false, true) replaces HurtState with SleepState.
            if (GetCurrState() != DeathState.GetStateName(this))
                SetAwakeState(!startSleeping, true);
        }

        protected override void OnEnableDelayed()
        {
            base.OnEnableDelayed();

            if (idleOnly) return;
            
            // A unit still sitting in the death state but no longer dead is sent to ReviveState
            // instead of being woken.
            if (DeathState.GetStateName(this) == GetCurrState() && !isDead)
            {
                TransitionToState(ReviveState);
            }
            else if (startSleeping && autoWakeUp)
            {
                this.InvokeDelayed(autoWakeUpDelay, WakeUp);
            }
        }

        protected override void I_Update()
        {
            base.I_Update();

            // The timer only advances after the hurt animation has ended.
            if (WasHurt && !IsInHurtAnim && handleHurtBySelf)
            {
                // The counter is normalised to hurtStateDur: with 0.1 s at 60 fps each frame adds
                // about 0.167, so the exit comes after roughly six frames.
                outOfHurtCounter += Time.deltaTime / hurtStateDur;
                if (outOfHurtCounter >= 1)
                {
                    outOfHurtCounter = 0;
                    // Death wins over idle-only, which wins over out-of-hurt. OutOfHurtState is
                    // used only if no state is active or the unit is still in hurt, so a state
                    // entered meanwhile is kept, while WasHurt is cleared either way.
                    if (isDead)
                        TransitionToState(DeathState);
                    else if (idleOnly)
                        TransitionToState(IdleOnlyState);
                    else if (currState == null || IsInHurtState)
                        TransitionToState(OutOfHurtState);
                    WasHurt = false;
                }
            }
        }

        private float outOfHurtCounter = 0;

        /// <summary>
        /// The flag is cleared first, so the WakeUp that follows takes the WakeUpState branch.
        /// </summary>
        public virtual void LeaveIdleOnly()
        {
            idleOnly = false;
            SetAwakeState(true, true);
        }
        public virtual void SetAwakeState(bool isAwake, bool snap)
        {
            // On an inactive object the call does nothing and raises no event.
            if (!gameObject.activeInHierarchy) return;
            // Makes sure initialisation has run even when this is called before Unity's own Awake.
            if (!wasInit) Awake();
            if (isAwake)
            {
                // Snap jumps the animator straight to the idle or sleep state without blending.
                if (snap && animator) animator.Play(idleState);
                WakeUp();
            }
            else
            {
                if (snap && animator) animator.Play(sleepState);
                GoToSleep();
            }
        }

        public virtual void WakeUpInstantly() => SetAwakeState(true, true);
        public virtual void SleepInstantly() => SetAwakeState(false, true);

        public virtual void WakeUp()
        {
            // IsSleepingByAnimTag reads this same parameter back, so the isAwake getter follows
            // it.
            if (animator) animator.SetBool("IsAwake", true);
            E_OnAwakeStateUpdated?.Invoke(gameObject, true);
            isAwake = true;
            if (idleOnly)
                TransitionToState(IdleOnlyState);
            else
                TransitionToState(WakeUpState);
        }

        public virtual void GoToSleep()
        {
            if (animator) animator.SetBool("IsAwake", false);
            E_OnAwakeStateUpdated?.Invoke(gameObject, false);
            isAwake = false;
            // Always goes to SleepState, even for idle-only units.
            TransitionToState(SleepState);
        }

        public override void OnDeath()
        {
            base.OnDeath();
            TransitionToState(DeathState);
        }

        public override void OnNoKillDamageContact(int damage, Transform source)
        {
            base.OnNoKillDamageContact(damage, source);
            // The base damage handling always runs, and the hurt state is entered only when both
            // checks pass.
            if (!handleHurtBySelf) return;
            if (!CanHurtBreakCurrState) return;

            WasHurt = true;
            TransitionToState(HurtState);
        }

        /// <summary>
        /// Returns true on the first match: the sleep animator tag, then a true IsSleeping or Sleep
        /// bool, then a false IsAwake or Awake bool. Parameters the animator lacks are skipped
        /// through HasVariable, and with no animator only the tag check applies.
        /// </summary>
        public virtual bool IsSleepingByAnimTag()
        {
            if (IsAnimatorTag("Sleep", "IsSleeping")) return true;
            if (animator)
            {
                if (animator.HasVariable("IsSleeping") && animator.GetBool("IsSleeping"))
                    return true;

                if (animator.HasVariable("Sleep") && animator.GetBool("Sleep"))
                    return true;

                if (animator.HasVariable("IsAwake") && !animator.GetBool("IsAwake")) // in case true means awake
                    return true;

                if (animator.HasVariable("Awake") && !animator.GetBool("Awake")) // in case true means awake
                    return true;
            }

            return false;
        }
    }
}
