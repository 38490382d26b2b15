/*
 * Each frame, eases a position from the follower toward the target plus offset using one of five
 * interpolation modes, then writes the result to this object, through its Rigidbody when one
 * exists. The follower and this object may differ: the follower is only read, while this object is
 * the one moved.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class SmoothTransformMatcher : MonoBehaviour
    {
        public enum MoveType { Lerp, Slerp, MoveTowards, SmoothDamp, Hermite }
        [Tooltip("The object that will be followed")]
        [SerializeField] Transform follower;

        [Tooltip("The object to follow")]
        public Transform target;
        public Vector3 offset;
        [SerializeField] float followSpeed = 7;
        [SerializeField] MoveType moveType = MoveType.MoveTowards;
        [SerializeField] float smoothDampTime = 0.5f; //in seconds
        [Header("Read Only")]
        [SerializeField] Vector3 dampVel = Vector3.zero;
        Rigidbody rb3d;
        void Reset()
        {
            follower = transform;
        }
        void Start()
        {
            // The Rigidbody is looked up once here, so one added later is ignored and the
            // transform is set directly.
            rb3d = GetComponent<Rigidbody>();
        }
        void Update()
        {
            if (follower == null || target == null) return;

            // The offset is applied to the target before easing.
            SetPosition(GetNewPosition());
        }
        void SetPosition(Vector3 newPos)
        {
            if (rb3d)
                rb3d.MovePosition(newPos);
            else
                transform.position = newPos;
        }
        Vector3 GetNewPosition()
        {
            Vector3 newPos = new Vector3();
            Vector3 targetPos = target.position + offset;
            switch (moveType)
            {
                case MoveType.Lerp:
                    // Lerp moves a fixed fraction of the remaining distance each frame: at
                    // followSpeed 7 and 60 fps, about 12 percent.
                    newPos = Vector3.Lerp(follower.position, targetPos, followSpeed * Time.deltaTime);
                    break;
                case MoveType.Slerp:
                    newPos = Vector3.Slerp(follower.position, targetPos, followSpeed * Time.deltaTime);
                    break;
                case MoveType.MoveTowards:
                    // MoveTowards instead moves a fixed distance, here about 0.117 units per 60
                    // fps frame, and never overshoots.
                    newPos = Vector3.MoveTowards(follower.position, targetPos, followSpeed * Time.deltaTime);
                    break;
                case MoveType.SmoothDamp:
                    // dampVel carries the velocity from one frame to the next, and followSpeed
                    // serves as the maximum speed.
                    newPos = Vector3.SmoothDamp(follower.position, targetPos, ref dampVel, smoothDampTime, followSpeed, Time.deltaTime);
                    break;
                case MoveType.Hermite:
                    newPos = Mathfx.Hermite(follower.position, targetPos, followSpeed * Time.deltaTime);
                    break;
            }
            return newPos;
        }
    }
}
