/*
 * Answers whether anything on obstructionMask lies on the straight segment from castPoint to a
 * target's position by casting one ray cut to that distance. A missing or destroyed target counts
 * as not obstructed.
 */
using UnityEngine;

namespace JG_Lib.AI
{
    public class AI_LineSightTester : MonoBehaviour
    {
        [SerializeField] private LayerMask obstructionMask;

        [SerializeField] private Transform castPoint;

        public bool IsPathObstructed(GameObject testTarget)
        {
            if (!testTarget)
            {
                return false;
            }
            Vector3 pos = testTarget.transform.position;

            Vector3 toTargetVec = pos - castPoint.position;
            var result = Physics.Raycast(new Ray(castPoint.position, toTargetVec.normalized), out _, toTargetVec.magnitude, obstructionMask);
            return result;
        }
    }
}
