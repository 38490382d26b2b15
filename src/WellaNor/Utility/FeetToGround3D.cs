/*
 * Grounds a humanoid's feet and pelvis on uneven ground through Animator IK. Each physics step
 * casts rays down above both foot bones, skipping the character's own colliders, and stores a
 * target height and slope rotation per foot, with Vector3.zero meaning no ground. The IK pass then
 * lowers the pelvis toward the lower foot target and eases each foot onto its target, both by Lerp
 * from the last applied height. IK starts only after the subclass's CanApplyIK has held for
 * minTimeToApplyIK.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WellaNor.Utility
{
    public abstract class FeetToGround3D : MonoBehaviour
    {
        Animator animator;
        /// <summary>
        /// Time CanApplyIK has held, capped near minTimeToApplyIK; reset to zero whenever
        /// CanApplyIK is false.
        /// </summary>
        float applyTimeCounter = 0f;

        [Header("Feet IK")]

        [SerializeField] private bool enableFeetIK = true;

        /// <summary>
        /// Ray start height above the root; the ray runs this plus raycastDownDist, 1.14 + 1.5 =
        /// 2.64 units with the defaults.
        /// </summary>
        [Range(0, 2)] [SerializeField] private float heightFromGroundRaycast = 1.14f;
        [Range(0, 2)] [SerializeField] private float raycastDownDist = 1.5f;
        [SerializeField] private LayerMask environmentLayer = 1 << 8;
        [Range(0, 100)] [SerializeField] private float pelvisUpDownSpeed = 28f;
        [Range(0, 100)] [SerializeField] private float footToIKPosSpeed = 50f;
        [SerializeField] float minTimeToApplyIK = 0.1f;
        [SerializeField] private bool debugIK = true;

        [SerializeField] private float pelvisYOffset = 0;

        private Vector3 rightFootPos, leftFootPos, leftFootIKPos, rightFootIKPos;
        private Quaternion leftFootIKRot, rightFootIKRot;
        private float lastPelvisYPos, lastLeftFootYPos, lastRightFootYPos;
        List<Collider> m_ignorableCols;
        /// <summary>
        /// Colliders on this object and its children, excluded from the ground rays; rebuilt on
        /// read whenever the cache is null or empty.
        /// </summary>
        private List<Collider> ignorableCols
        {
            get
            {
                if (m_ignorableCols == null || m_ignorableCols.Count == 0)
                    m_ignorableCols = GetComponentsInChildren<Collider>().ToList();

                return m_ignorableCols;
            }
        }

        protected abstract bool CanApplyIK();
        protected abstract void I_Start();

        protected virtual void Awake()
        {
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Runs I_Start, then caches child colliders now and again two frames later, so colliders
        /// added in between are also ignored.
        /// </summary>
        protected virtual IEnumerator Start()
        {
            I_Start();
            m_ignorableCols = GetComponentsInChildren<Collider>().ToList();
            yield return null;
            yield return null;
            m_ignorableCols = GetComponentsInChildren<Collider>().ToList();
        }

        protected virtual void FixedUpdate()
        {
            // Counting happens before the CanApplyIK check, so IK needs CanApplyIK true for
            // consecutive steps: with fixedDeltaTime 0.02 and the 0.1 default that is about five
            // steps.
            if (applyTimeCounter < minTimeToApplyIK)
                applyTimeCounter += Time.fixedDeltaTime;

            if (!CanApplyIK())
            {
                if (!Mathf.Approximately(applyTimeCounter, 0))
                    applyTimeCounter = 0;
            }

            IKFixedUpdate();
        }


        //feet IK

        void OnAnimatorIK(int layerIndex)
        {
            // Unity calls OnAnimatorIK only for Animator layers with IK Pass enabled.
            if (!enableFeetIK)
                return;

            if (!CanApplyIK())
                return;

            // During warm-up only the current pelvis and foot heights are recorded, so the Lerps
            // in MovePelvisHeight and MoveFootToIKPos start from the animated pose.
            if (applyTimeCounter < minTimeToApplyIK)
            {
                lastPelvisYPos = animator.bodyPosition.y;

                lastRightFootYPos = animator.GetIKPosition(AvatarIKGoal.RightFoot).y;
                lastLeftFootYPos = animator.GetIKPosition(AvatarIKGoal.LeftFoot).y;
                return;
            }

            MovePelvisHeight();

            //? Right Foot IK Position and Rotation -- utilise the pro features

            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
            animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 1);

            MoveFootToIKPos(AvatarIKGoal.RightFoot, rightFootIKPos, rightFootIKRot, ref lastRightFootYPos);



            //? LeftFoot IK Position and Rotation - utilise the pro features

            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 1);
            MoveFootToIKPos(AvatarIKGoal.LeftFoot, leftFootIKPos, leftFootIKRot, ref lastLeftFootYPos);
        }


        void IKFixedUpdate()
        {
            if (!enableFeetIK)
                return;

            if (!CanApplyIK())
                return;

            AdjustFootTarget(ref rightFootPos, HumanBodyBones.RightFoot);
            FootPosSolver(rightFootPos, ref rightFootIKPos, ref rightFootIKRot); //? handle the solver for right foot

            AdjustFootTarget(ref leftFootPos, HumanBodyBones.LeftFoot);
            FootPosSolver(leftFootPos, ref leftFootIKPos, ref leftFootIKRot); //? hadle the solver for Left foot
        }

        void AdjustFootTarget(ref Vector3 footPos, HumanBodyBones foot)
        {
            // Keeps the bone's x and z but starts the ray at a fixed height above the root: root y
            // 0 gives a start at y 1.14 with the default.
            footPos = animator.GetBoneTransform(foot).position;
            footPos.y = transform.position.y + heightFromGroundRaycast;
        }

        void FootPosSolver(Vector3 fromSkyPos, ref Vector3 footIKPos, ref Quaternion footIKRot)
        {
            // A hit without a collider yields Vector3.zero, the no-ground marker; the rotation is
            // left unchanged in that case.
            void GetValues(RaycastHit h, ref Vector3 appliedFootIKPos, ref Quaternion appliedFootIKRot)
            {
                if (!h.collider)
                {
                    appliedFootIKPos = Vector3.zero;
                }
                else
                {
                    appliedFootIKPos = fromSkyPos;
                    appliedFootIKPos.y = h.point.y + pelvisYOffset; //? + of the height of the foot from the ground 
                    appliedFootIKRot = Quaternion.FromToRotation(Vector3.up, h.normal) * transform.rotation;
                }
            }

            //? Solver for a single foot 
            float totalDist = raycastDownDist + heightFromGroundRaycast;
            if (debugIK)
            {
                Debug.DrawLine(fromSkyPos, fromSkyPos + Vector3.down * totalDist, Color.gray);
            }

            // RaycastAll returns hits in no set order, so own colliders are removed and the rest
            // sorted by distance; the nearest is the highest surface under the foot.
            var hits = Physics.RaycastAll(fromSkyPos, Vector3.down, totalDist, environmentLayer).ToList();
            hits.RemoveAll(x => x.collider == null || ignorableCols.Contains(x.collider));
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));

            //? we need to allign with the heighest hit in order not to get weird sticky results
            if (hits.Count == 0)
            {
                footIKPos = Vector3.zero;
                return;
            }
            var hit = hits[0];

            GetValues(hit, ref footIKPos, ref footIKRot);
        }

        void MovePelvisHeight()
        {
            // Skips adjustment and resyncs lastPelvisYPos when either foot lacks ground or no
            // pelvis height has been recorded yet.
            if (rightFootIKPos == Vector3.zero || leftFootIKPos == Vector3.zero || lastPelvisYPos == 0)
            {
                lastPelvisYPos = animator.bodyPosition.y;
                return;
            }

            float lOffsetPos = leftFootIKPos.y - transform.position.y;
            float rOffsetPos = rightFootIKPos.y - transform.position.y;

            // The lower offset wins so the pelvis drops far enough for the lower foot; left at
            // -0.2 and right at 0.1 gives -0.2.
            float totalOffset = (lOffsetPos < rOffsetPos) ? lOffsetPos : rOffsetPos;     //? ternary if

            Vector3 newPelvisPos = animator.bodyPosition + Vector3.up * totalOffset;
            // Lerp clamps t to 1; at 60 fps the default speed 28 gives t of about 0.47, closing
            // roughly half the gap each frame.
            newPelvisPos.y = Mathf.Lerp(lastPelvisYPos, newPelvisPos.y, pelvisUpDownSpeed * Time.deltaTime);

            animator.bodyPosition = newPelvisPos;
            lastPelvisYPos = animator.bodyPosition.y;
        }

        void MoveFootToIKPos(AvatarIKGoal foot, Vector3 posIKHolder, Quaternion rotIKHolder, ref float lastFootYPos)
        {
            Vector3 targetIKPos = animator.GetIKPosition(foot);

            // A zero target means no ground, so the animated foot position is kept and no rotation
            // is set.
            if (posIKHolder != Vector3.zero)
            {
                //! VERY CRUCIAL PART HERE - WORLD TO LOCAL IK CHANGE

                targetIKPos = transform.InverseTransformPoint(targetIKPos);
                posIKHolder = transform.InverseTransformPoint(posIKHolder);

                // Eased in root-local space so character rotation does not skew the height; the
                // eased value is added to the animated local y and becomes the next baseline.
                float newYPos = Mathf.Lerp(lastFootYPos, posIKHolder.y, footToIKPosSpeed * Time.deltaTime);
                targetIKPos.y += newYPos;

                lastFootYPos = newYPos;


                targetIKPos = transform.TransformPoint(targetIKPos);
                animator.SetIKRotation(foot, rotIKHolder);
            }

            animator.SetIKPosition(foot, targetIKPos);
        }
    }
}
