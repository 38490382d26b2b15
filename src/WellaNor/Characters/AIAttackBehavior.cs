using JG_Lib.Characters;
using UnityEngine;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's attack, of the group kind Attack: the unit goes to its target through its Mover,
    /// then strikes it through its Fighter, as R_AIAttack does, and runs until the strike is over.
    /// With no target it does not run.
    /// </summary>
    public class AIAttackBehavior : AIStateBehavior<AIUnit, AIBehaviorsState>
    {
        GameObject target;
        bool striking;

        public override GroupBehaviorType behaviorType => GroupBehaviorType.Attack;

        protected override void I_OnEnter(AIUnit unit, AIBehaviorsState state)
        {
            target = unit.GetClosestTarget;
            striking = false;
            if (target) unit.GetComponent<Mover>().MoveTo(target.transform);
        }

        protected override void I_OnUpdate(AIUnit unit, AIBehaviorsState state)
        {
            if (striking || !target || unit.GetComponent<Mover>().isMoving) return;
            striking = true;
            unit.GetComponent<Fighter>().StartAttack(target);
        }

        protected override void I_OnExit(AIUnit unit, AIBehaviorsState state) { }

        protected override bool I_IsRunning(AIUnit unit, AIBehaviorsState state) => target && (!striking || unit.GetComponent<Fighter>().IsAttacking);
    }
}
