/*
 * A unit state that does nothing on enter or exit. On each update it moves the unit toward a
 * manually assigned Transform.
 */
using JG_Lib.Utility;
using JG_Lib.Interaction_System;
using UnityEngine;

namespace JG_Lib.Characters
{
    public class AI_ReactionControlledState : UnitState3D
    {
        [SerializeField] Transform manualTarget;

        /// <summary>
        /// Calls GetController on every read; the result is not cached.
        /// </summary>
        public UnitBody mySelf
        {
            get
            {
                return GetController<UnitBody>();
            }
        }

        public override void OnEnter()
        {
        }

        public override void OnExit()
        {
        }

        public override void OnUpdate()
        {
            // Movement Below

            if (manualTarget)
            {
                mover.MoveTo(manualTarget);
            }
        }
    }
}
