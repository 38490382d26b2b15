/*
 * Moves a target through the children of a path Transform in index order, turning it toward the
 * current point and looping back to the first child after the last. Start may begin at the child
 * nearest the target and snaps the target there, so the path needs at least one child.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class PathFollow : MonoBehaviour
    {
        [SerializeField] Transform target;
        [SerializeField] Transform path;
        [SerializeField] float moveSpeed = 7;
        [SerializeField] float turnSpeed = 280;
        [SerializeField] float stoppingDist = 0.2f;
        [SerializeField] bool startFromClosest = true;
        [SerializeField] bool onlyYRot;
        int currPoint;
        void Start()
        {
            currPoint = 0;
            if (startFromClosest)
            {
                var closestDist = float.MaxValue;
                for (int i = 0; i < path.childCount; i++)
                {
                    var dist = Vector3.Distance(path.GetChild(i).position, target.position);
                    // The <= lets a later child win a tie in distance.
                    if (dist <= closestDist)
                    {
                        closestDist = dist;
                        currPoint = i;
                    }
                }
            }
            target.position = path.GetChild(currPoint).position;
        }

        void Update()
        {
            target.position = Vector3.MoveTowards(target.position, path.GetChild(currPoint).position, moveSpeed * Time.deltaTime);
            var dirVec = path.GetChild(currPoint).position - target.position;
            if (onlyYRot) { dirVec.y = 0; dirVec.Normalize(); }
            // Skipped when the target already sits on the point, since there is no direction to
            // look along.
            if (dirVec != Vector3.zero)
            {
                var targetRot = Quaternion.LookRotation(dirVec);
                target.rotation = Quaternion.RotateTowards(target.rotation, targetRot, turnSpeed * Time.deltaTime);
            }

            if (Vector3.Distance(target.position, path.GetChild(currPoint).position) <= stoppingDist)
            {
                currPoint++;
                // Example: with 4 children, leaving point 3 wraps back to 0.
                currPoint %= path.childCount;
            }
        }

    }

}
