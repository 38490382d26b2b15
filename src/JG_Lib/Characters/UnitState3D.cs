/*
 * Gives 3D unit states access to the controlling UnitBody3D's parts and a point to head for near
 * the closest target. Mover and Fighter are looked up with GetComponent on every read rather than
 * cached.
 */
using JG_Lib.AI;
using UnityEngine;
using TMPro;

namespace JG_Lib.Characters
{
    public abstract class UnitState3D : UnitState
    {
        private UnitBody3D body3d
        {
            get
            {
                return GetController<UnitBody3D>();
            }
        }

        protected bool IsPathObstructed
        {
            get
            {
                // False when no line-sight tester is attached.
                return body3d.lineSightTester && body3d.lineSightTester.IsPathObstructed(GetClosestTarget);
            }
        }
        protected Mover mover 
        {
            get
            {
                return controllerGO.GetComponent<Mover>();
            }
        }
        protected Fighter fighter
        {
            get
            {
                return controllerGO.GetComponent<Fighter>();
            }
        }

        protected virtual Vector3 GetClosestTargetCorrectedPosition
        {
            get
            {
                return GetClosestCorrectedPosition();
            }
        }
        /// <summary>
        /// With no closest target the state's own position comes back; a target carrying
        /// AICombatDataBase picks the point itself, with byOffset passed through, otherwise its raw
        /// position is used.
        /// </summary>
        protected virtual Vector3 GetClosestCorrectedPosition(float byOffset = -1)
        {
            GameObject closest = GetClosestTarget;
            if (!closest)
            {
                return transform.position;
            }
            AICombatDataBase data = closest.GetComponent<AICombatDataBase>();
            if (data)
            {
                return data.GetPosition(controllerGO, byOffset);
            }
            return closest.transform.position;
        }
    }
}
