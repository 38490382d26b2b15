/*
 * Drives a physics-based projectile through a fixed-step loop. Setup aims it, sets its launch
 * velocity and spawns pooled marker objects: a basic target at the aim point and, when a real
 * target transform is given, a homing target that trails that transform. Each physics step then
 * turns the arrow toward the nearest remaining marker, steers or accelerates its speed, counts
 * down its lifetime and, in Distance mode, checks arrival. Reaching a marker, a trigger hit or the
 * lifetime running out raises events and can call Stop, which clears all state so a later Setup
 * starts fresh. Subclasses provide the 2D or 3D rigidbody, rotation math and detection colliders.
 */
using UnityEngine;
using UnityEngine.Events;
using JG_Lib.Utility;
using JG_Lib;

namespace WellaNor.Utility
{

    public abstract class AbsArrow : MonoBehaviour
    {
        public enum DetectionType
        {
            Trigger, Distance
        }

        public enum MoveMode
        {
            StraightToTarget, TravelInArc, ToLocalForward
        }

        public enum HomingType
        {
            None, TargetPointThenHome, Homing
        }

        /// <summary>
        /// Only values above zero are applied through SetRad; zero or below leaves the spawned
        /// prefab's own size.
        /// </summary>
        [Tooltip("negative value means we do not change rad, this does not effect the arrow collider, only the basicTarget")]
        [SerializeField] float basicTargetRad = 0.5f;
        [Tooltip("negative value means we do not change rad this does not effect  the arrow collider, only the homing target")]
        [SerializeField] float homingTargetRad = 0.5f;
        /// <summary>
        /// Passed to each spawned homing target, whose physics step uses it to follow the real
        /// target.
        /// </summary>
        [Tooltip("Negative to use instant, this is the speed of homing target moving to the actual target")]
        [SerializeField] float homingTargetCatchupSpeed = 7;
        [Tooltip("Does not effect interactions with objects, just the basic and homing detections")]
        [SerializeField] AbsArrow.DetectionType detectionType;
        [SerializeField] AbsArrow.MoveMode moveMode;
        [SerializeField] AbsArrow.HomingType homing;
        [SerializeField] UnityEvent onSetup;

        [Header("General")]
        [SerializeField] MinMaxRange randomizationDist = new MinMaxRange(0, 2,0,0);
        [Tooltip("Negative for insetant facing")]
        [SerializeField] ArrowFacingSpeed facingSpeed = new ArrowFacingSpeed();
        [Tooltip("Negative to set speed instantly")]
        [SerializeField] float linearAcceleration = -1;
        [Tooltip("Does not work when travelInArc is true")]
        [SerializeField] float startTravelSpeed = 10;
        /// <summary>
        /// Fed to Extentions.GetRnd at each Setup to get a per-shot wait, in seconds, before
        /// UpdateVelByAccel starts changing velocity.
        /// </summary>
        [SerializeField] Vector2 linAccelDelay = new Vector2(-1, -1);

        [Header("Straight Data")]
        [SerializeField] float travelSpeed = 10;
        [Tooltip("If True, once we reach the final point (either homingTarget, or basicTarget) we will stop\n" +
            "if this is false, the Stop function must be called externally")]
        [SerializeField] bool stopAtReachedTarget = true;
        [SerializeField] float maxLifeTime = 60f;

        [Header("Arc Data")]
        [SerializeField] float extraHeigth = 3;
        [SerializeField] float gravity = 20;

        [Header("Read Only")]
        [SerializeField] Transform actualTargetRef;

        /// <summary>
        /// Hashes of this subclass's prefab names, set in Awake and compared with the shared loaded
        /// hashes to decide whether the static prefabs must be reloaded.
        /// </summary>
        int basicTargetPrefabHash = -1;
        int homingTargetPrefabHash = -1;

        /// <summary>
        /// Static, so 2D and 3D arrows share one cache; mixing the two types makes each reload
        /// through Resources (on enable and at Setup) whenever the other loaded last.
        /// </summary>
        static int loadedBasicTargetPrefabHash = -1;
        static int loadedHomingTargetPrefabHash = -1;

        static AbsArrowHomingTarget homingTargetPrefab = null;
        static GameObject basicTargetPrefab = null;

        protected abstract void MoveRotation(Quaternion targetRot);

        protected abstract Vector3 Velocity { get; set; }
        public abstract void SetConstantForce(Vector3 force);

        public HomingType GetHomingType { get { return homing; } }

        /// <summary>
        /// Same priority as GetCurrentDestination, except the homing target counts even when homing
        /// is None; with neither marker it is one unit ahead along the setup aim direction.
        /// </summary>
        public Vector3 targetPos
        {
            get
            {
                if (basicTarget) return basicTarget.transform.position;
                if (homingTarget) return homingTarget.transform.position;
                return transform.position + OnSetupDirToAimPos;
            }
        }

        /// <summary>
        /// True only between Setup and CleanUpData; FixedUpdate does nothing but hold the body
        /// still while it is false.
        /// </summary>
        bool wasSetup = false;
        float linAccelDelayCounter = 0;

        public Vector3 OnSetupPosition { get; private set; }
        public Vector3 OnSetupAimPos { get; private set; }
        public Vector3 OnSetupDirToAimPos { get; private set; }

        public float TravelSpeed
        {
            get => travelSpeed;
            set => travelSpeed = value;
        }

        public Transform GetActualRefTarget { get { return actualTargetRef; } }

        protected abstract Vector3 DefMoveVector { get; }

        protected abstract string basicTargetPrefabName { get; }
        protected abstract string homingTargetPrefabName { get; }

        protected abstract Quaternion LookRotation(Vector3 v);

        float lifeTimeCounter = 0;

        public GameObject basicTarget
        {
            get => m_basicTarget;
            private set => m_basicTarget = value;
        }
        public AbsArrowHomingTarget homingTarget
        {
            get => m_homingTarget;
            set => m_homingTarget = value;
        }

        GameObject m_basicTarget = null;
        AbsArrowHomingTarget m_homingTarget = null;

        public event System.Action<GameObject> E_OnSetUp;
        public event System.Action<GameObject> E_OnHomingTarget;
        public event System.Action<GameObject> E_OnBasicTarget;
        public event System.Action<GameObject> E_OnStopped;

        protected virtual void Reset()
        {
        }

        /// <summary>
        /// The hashes must be computed before RefreshPrefabs, which compares them against the
        /// shared loaded hashes.
        /// </summary>
        protected virtual void Awake()
        {
            basicTargetPrefabHash = Animator.StringToHash(basicTargetPrefabName);
            homingTargetPrefabHash = Animator.StringToHash(homingTargetPrefabName);
            RefreshPrefabs();
        }

        protected virtual void OnEnable()
        {
            RefreshPrefabs();
        }

        /// <summary>
        /// Disabling removes the markers and stops movement but does not raise E_OnStopped, since
        /// it skips Stop.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (wasSetup)
            {
                CleanUpData();
            }
            StopAllCoroutines();
        }

        protected virtual void FixedUpdate()
        {
            if (!wasSetup)
            {
                // Keeps an idle or stopped arrow from drifting on leftover physics velocity.
                if (Velocity.sqrMagnitude > 0) Velocity = Vector3.zero;
                return;
            }

            if (basicTarget || homingTarget)
            {
                RotateToCurrentDestination();
            }

            UpdateVelByAccel();

            // Stop sets wasSetup false, so expiry triggers Stop only once; later steps go through
            // the early return.
            lifeTimeCounter -= Time.fixedDeltaTime;
            if (lifeTimeCounter <= 0) { Stop(); }

            if (detectionType == DetectionType.Distance)
            {
                GameObject currDest;
                Vector3 currDestPos = GetCurrentDestination(out currDest);

                // The one radius, homingTargetRad, is used for both marker kinds; only the marker
                // GetCurrentDestination chose can be processed in a step.
                if (Vector3.Distance(currDestPos, transform.position) < homingTargetRad)
                {
                    if (basicTarget && currDest && basicTarget == currDest) ProcessGO(basicTarget);
                    if (homingTarget && currDest && homingTarget.gameObject == currDest) ProcessGO(homingTarget.gameObject);
                }
            }
        }

        protected void RotateToCurrentDestination()
        {
            // Arc flight keeps whatever rotation Setup gave it; the ballistic path is not
            // re-aimed.
            if (moveMode == MoveMode.TravelInArc) return;

            Vector3 currentDestinationPos = GetCurrentDestination(out _);
            Vector3 pointingDir = currentDestinationPos - transform.position;
            Vector3 directionNormalized = pointingDir.normalized;
            Quaternion lookRot = LookRotation(directionNormalized);
            UpdateRotationToTarget(lookRot, pointingDir.magnitude);
        }

        protected abstract void SetRad(GameObject basicTarget, float basicTargetRad);

        /// <summary>
        /// Basic target wins over homing target, so in TargetPointThenHome mode the arrow first
        /// flies to the point and only turns to the homing target once the point is consumed. With
        /// no marker it returns a point one physics step of travel ahead along DefMoveVector, so
        /// the look direction stays along the current heading.
        /// </summary>
        protected Vector3 GetCurrentDestination(out GameObject currDesti)
        {
            currDesti = null;
            if (basicTarget != null)
            {
                currDesti = basicTarget;
                return currDesti.transform.transform.position;
            }
            else if (homingTarget != null && homing != HomingType.None)
            {
                currDesti = homingTarget.gameObject;
                return homingTarget.transform.position;
            }

            return transform.position + (DefMoveVector * travelSpeed * Time.fixedDeltaTime);
        }

        protected void ProcessTriggerEnter(GameObject other)
        {
            if (detectionType != DetectionType.Trigger) return;
            ProcessGO(other);
        }

        /// <summary>
        /// Reaching the basic target while a homing target still exists only consumes the point;
        /// reaching the homing target also drops any leftover basic target. Stop runs before the
        /// event, so listeners see the cleared state.
        /// </summary>
        protected void ProcessGO(GameObject other)
        {
            if (basicTarget != null && other.gameObject == basicTarget)
            {
                Destroy(basicTarget);
                basicTarget = null;
                if (homingTarget == null && stopAtReachedTarget) Stop();
                E_OnBasicTarget?.Invoke(gameObject);
            }

            if (homingTarget != null && other.gameObject == homingTarget.gameObject)
            {
                Destroy(homingTarget.gameObject);

                if (basicTarget)
                {
                    Destroy(basicTarget);
                    basicTarget = null;
                }

                if (stopAtReachedTarget) Stop();
                E_OnHomingTarget?.Invoke(gameObject);
            }
        }

        public void Setup() => Setup(actualTargetRef);
        /// <summary>
        /// The transform must be non-null, since its position is read before the main overload
        /// runs.
        /// </summary>
        public void Setup(Transform target) => Setup(target.position, target);
        public void Setup(Vector3 aimPos) => Setup(aimPos, null);
        public void Setup(Vector3 aimPos, Transform actualTargetRef)
        {
            // Clearing first destroys markers from any earlier shot, so repeated Setup calls on a
            // pooled arrow never leave orphans.
            CleanUpData();
            RefreshPrefabs();
            this.actualTargetRef = actualTargetRef;
            wasSetup = true;

            // Noise is a random point in a sphere whose radius comes from randomizationDist; it
            // affects the launch direction and OnSetup values, not the spawned basic target.
            Vector3 noisedAimPos = aimPos + (Random.insideUnitSphere * randomizationDist.GetValue());

            // With acceleration the arrow launches at startTravelSpeed and ramps toward
            // travelSpeed in UpdateVelByAccel; otherwise it starts at full speed.
            float startSpeed = linearAcceleration > 0 ? startTravelSpeed : travelSpeed;

            if (moveMode == MoveMode.ToLocalForward)
            {
                Velocity = DefMoveVector * startSpeed;
            } else if (moveMode == MoveMode.TravelInArc)
            {
                float extraTravelHeigth = 0;
                // The arc apex is raised by the climb to a higher aim point; e.g. arrow at y 0,
                // aim at y 4, extraHeigth 3 gives a height of 7, while a lower aim point adds
                // nothing.
                if (noisedAimPos.y > transform.position.y) extraTravelHeigth = noisedAimPos.y - transform.position.y;
                float heigth = extraHeigth + extraTravelHeigth;
                Vector3 velocity = Extentions.GetLaunchVelocity(transform.position, noisedAimPos, heigth, gravity);
                // Gravity is applied as a constant force rather than through the rigidbody, so the
                // sign of the gravity setting is ignored.
                SetConstantForce(Vector3.down * Mathf.Abs(gravity));
                Velocity = velocity;
            } else if (moveMode == MoveMode.StraightToTarget)
            {
                Vector3 dirToTargetNorm = noisedAimPos - transform.position;
                dirToTargetNorm.Normalize();
                Velocity = dirToTargetNorm * startSpeed;
            }

            MoveRotation(LookRotation(Velocity));

            if (homing == HomingType.None || homing == HomingType.TargetPointThenHome)
            {
                basicTarget = PoolsManager.S_GetPoolable<Transform>(
                    basicTargetPrefab, transform.position, -1, transform.parent, PoolsManager.SetParentMode.Both, false).gameObject;

                // The marker uses the real target's position, or the un-noised aim position, not
                // noisedAimPos.
                if (actualTargetRef)
                {
                    basicTarget.transform.position = actualTargetRef.position;
                }
                else
                {
                    basicTarget.transform.position = aimPos;
                }

                if (basicTargetRad > 0) SetRad(basicTarget, basicTargetRad);
            }

            if (homing == HomingType.TargetPointThenHome || homing == HomingType.Homing)
            {
                // Without a real target transform no homing target is made, so a position-only
                // Setup in Homing mode spawns no markers and flies straight along its launch
                // velocity.
                if (actualTargetRef)
                {
                    homingTarget = PoolsManager.S_GetPoolable<AbsArrowHomingTarget>(
                        homingTargetPrefab.gameObject, transform.position, -1, transform.parent, PoolsManager.SetParentMode.Both, false);
                    homingTarget.Setup(actualTargetRef, homingTargetCatchupSpeed);

                    if (homingTargetRad > 0) SetRad(homingTarget.gameObject, homingTargetRad);
                }
            }

            // Detection colliders stay off outside a shot so an idle arrow cannot trigger
            // ProcessGO.
            ApplyActivityOnDetectionCols(true);

            lifeTimeCounter = maxLifeTime;

            OnSetupPosition = transform.position;
            OnSetupAimPos = noisedAimPos;
            OnSetupDirToAimPos = (noisedAimPos - transform.position).normalized;

            linAccelDelayCounter = Extentions.GetRnd(linAccelDelay);

            E_OnSetUp?.Invoke(gameObject);
            onSetup?.Invoke();
        }

        public void Stop()
        {
            CleanUpData();
            E_OnStopped?.Invoke(gameObject);
        }

        /// <summary>
        /// Re-steers velocity each step toward the marker (StraightToTarget) or the current facing
        /// (ToLocalForward). With acceleration it changes by at most linearAcceleration times the
        /// step: e.g. 20 per second at a 0.02 s step moves speed 0.4 per step, so going from 10 to
        /// 30 takes 50 steps, one second.
        /// </summary>
        private void UpdateVelByAccel()
        {
            if (moveMode == MoveMode.TravelInArc) return;

            if (linAccelDelayCounter > 0)
            {
                linAccelDelayCounter -= Time.fixedDeltaTime;
                return;
            }

            Vector3 velocity = Vector3.zero;
            if (moveMode == MoveMode.ToLocalForward)
            {
                velocity = DefMoveVector;
            } else if (moveMode == MoveMode.StraightToTarget)
            {
                if (basicTarget || homingTarget)
                {
                    velocity = (targetPos - transform.position).normalized;
                }
                else
                {
                    velocity = OnSetupDirToAimPos;
                }
            }

            if (linearAcceleration > 0)
            {
                Vector3 targetVel = velocity * travelSpeed;
                Velocity = Vector3.MoveTowards(Velocity, targetVel, linearAcceleration * Time.fixedDeltaTime);
            } else
            {
                Velocity = velocity * travelSpeed;
            }
        }

        /// <summary>
        /// The speed from facingSpeed is in degrees per second for RotateTowards; e.g. 180 at a
        /// 0.02 s step turns 3.6 degrees per step. A speed of zero or below snaps straight to the
        /// target rotation.
        /// </summary>
        private void UpdateRotationToTarget(Quaternion targetRot, float dist)
        {
            float speed = facingSpeed.GetSpeed(dist);
            if (speed > 0)
            {
                Quaternion newRot = Quaternion.RotateTowards(transform.rotation, targetRot, speed * Time.fixedDeltaTime);
                MoveRotation(newRot);
            } else
            {
                MoveRotation(targetRot);
            }
        }

        /// <summary>
        /// Markers are destroyed but their fields are not nulled; Unity's destroyed-object check
        /// makes them read as false once destruction takes effect.
        /// </summary>
        private void CleanUpData()
        {
            wasSetup = false;
            SetConstantForce(Vector3.zero);
            Velocity = Vector3.zero;

            ApplyActivityOnDetectionCols(false);

            if (homingTarget)
            {
                Destroy(homingTarget.gameObject);
            }

            if (basicTarget)
            {
                Destroy(basicTarget);
            }
        }

        /// <summary>
        /// Reloads from Resources when a shared prefab is missing or was last loaded for a
        /// different name.
        /// </summary>
        private void RefreshPrefabs()
        {
            if (!basicTargetPrefab ||
                            loadedBasicTargetPrefabHash != basicTargetPrefabHash)
            {
                basicTargetPrefab = Resources.Load<GameObject>(basicTargetPrefabName);
                loadedBasicTargetPrefabHash = Animator.StringToHash(basicTargetPrefabName);
            }

            if (!homingTargetPrefab ||
                loadedHomingTargetPrefabHash != homingTargetPrefabHash)
            {
                homingTargetPrefab = Resources.Load<AbsArrowHomingTarget>(homingTargetPrefabName);
                loadedHomingTargetPrefabHash = Animator.StringToHash(homingTargetPrefabName);
            }
        }

        protected abstract void ApplyActivityOnDetectionCols(bool activity);
    }
}
