using System;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's unit: a UnitBody3D whose health is the GW_Health on its object (that health's
    /// contacts hurt and kill it). By default it sleeps in IdleOnlyState, hurts in AIHurtState,
    /// dies in AIDeathState and is awake in AIBehaviorsState; a scene assigns its own states in
    /// defStatesCol.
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

        protected override Type GetDefHurtState() => typeof(AIHurtState);
        protected override Type GetDefDeathState() => typeof(AIDeathState);
        protected override Type GetDefSleepState() => typeof(IdleOnlyState);
        protected override Type GetDefWakeUpState() => typeof(AIBehaviorsState);
        protected override Type GetDefOutOfHurtState() => typeof(AIBehaviorsState);
    }
}
