/*
 * A UnitState whose enter, update and exit hooks all do nothing, so while it is active only the
 * base class's timing and transition logic runs.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public class IdleOnlyState : UnitState
    {
        public override void OnEnter()
        {
            
        }

        public override void OnExit()
        {
            
        }

        public override void OnUpdate()
        {
            
        }
    }
}
