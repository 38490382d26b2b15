/*
 * Outcome of one sense query: whether anything was sensed, and the transform of the collider
 * found, which is null when nothing was.
 */
using UnityEngine;

namespace JG_Lib.AI
{
    public class SenseResult
    {
        public SenseResult(bool isSensible, Transform lastSensedTarget)
        {
            this.isSensible = isSensible;
            this.lastSensedTarget = lastSensedTarget;
        }

        public bool isSensible;
        public Transform lastSensedTarget;
    }
}
