using JG_Lib.AI;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's unit's awake state: it runs its actions as behaviours, one at a time, each chosen
    /// by the collection's selection method, and its group kind is that of the behaviour running.
    /// A unit with no data, or actions with no database, only stands.
    /// </summary>
    public class AIBehaviorsState : UnitState3D
    {
        public AIActionsCollectionDef actions;
        AIStateBehaviorFSM fsm;

        public override GroupBehaviorType behaviorType => fsm?.GetActiveGroupingType(base.behaviorType) ?? base.behaviorType;

        public override void OnEnter() => fsm = data ? ((AIStateActionsCollection)actions).CreateFSM(this) : null;
        public override void OnUpdate() => fsm?.OnUpdate();
        public override void OnExit() => fsm?.OnExit();
    }
}
