using System;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's unit: a UnitBody3D whose health is the GW_Health on its object (that health's
    /// contacts hurt and kill it). By default it sleeps, hurts and dies in IdleOnlyState and is
    /// awake in AI_ReactionControlledState; a scene assigns its own states in defStatesCol.
    /// </summary>
    public class AIUnit : UnitBody3D
    {
        private GW_Health health;

        protected override void I_Awake()
        {
            health = GetComponent<GW_Health>();
            health.E_onNoKillDamageContact += OnNoKillDamageContact;
            health.E_onKillDamageContact += OnKillContact;
            health.onDeath += OnDeath;
            base.I_Awake();
        }

        public override void Die() => TakeDamage(health.currentHealth);
        public override void TakeDamage(int damage) => health.TakeDamage(damage);
        public override float GetCurrHealth() => health.currentHealth;
        public override float GetMaxHealth() => health.MaxHealth;

        protected override Type GetDefHurtState() => typeof(IdleOnlyState);
        protected override Type GetDefDeathState() => typeof(IdleOnlyState);
        protected override Type GetDefSleepState() => typeof(IdleOnlyState);
        protected override Type GetDefWakeUpState() => typeof(AI_ReactionControlledState);
        protected override Type GetDefOutOfHurtState() => typeof(AI_ReactionControlledState);
    }
}
