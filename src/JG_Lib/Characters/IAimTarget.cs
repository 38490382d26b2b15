/*
 * Contract for objects that supply an aim-target GameObject with an integer priority.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface IAimTarget
    {
        public GameObject GetAimTarget();

        public int AimTargetPriority { get; }
    }
}
