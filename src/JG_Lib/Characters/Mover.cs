/*
 * Drives a character toward a point or a followed transform through an abstract navigation agent,
 * with an optional final facing, and keeps the animator's movement parameters in step. Update runs
 * one step per frame: it stops on lock tags or a disabled agent, damps the agent to rest while
 * stopped, refreshes the destination, faces the desired velocity, and then either keeps walking
 * the path, turns to the wanted rotation, or cancels on arrival. MoveTo and StartMoveAction set
 * the shared goal fields (target, destiPos, destiRot) and the movement state that Update reads.
 * OnAnimatorMove feeds root motion into the agent velocity when animation-driven movement is on.
 * Subclasses supply the agent through the abstract Agent properties.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace JG_Lib.Characters
{
    /// <summary>
    /// Mover Can Control Your NPC Agent, The Free Movement of Cba: <br></br>
    /// <see cref="NavMeshAgent"/> : 
    /// <see href="https://docs.unity3d.com/ScriptReference/AI.NavMeshAgent.html">NavMeshAgent Script Reference</see>
    /// </summary>
    public abstract class Mover : MonoBehaviour, ICharAction, IUnitBodyUser
    {
        [SerializeField] private MoveType moveType; 
        public bool useAnimMovement;
        public enum MoveType { Walk, Run, Sprint };
        /// <summary>
        /// Stopped is the only state in which isMoving is false; ToPos is only used without a
        /// rotation, since MoveTo chooses ToPosWithRot whenever one is given.
        /// </summary>
        public enum MovementState { Stopped, ToTarget, ToPos, ToPosWithRot};
        public string GetName => "Mover :: " + name;
        public bool isMoving => movementState != MovementState.Stopped;

        private Transform target;
        /// <summary>
        /// Nullable so that "no goal" is distinct from the origin; GetPosToMoveTo prefers destiPos
        /// over target.
        /// </summary>
        private Vector3? destiPos;
        private Quaternion? destiRot;
        [Tooltip("we assign new destination if target is furthe than this")]
        [SerializeField] private float dirtyPosThreshold = 0.04f;
        [SerializeField] private bool stopMoveAnimOnTargetRot;
        /// <summary>
        /// Degrees; a turn counts as finished once the remaining angle is at or below this.
        /// </summary>
        [SerializeField] private float manualRotStopping = 3;
        public float walkingSpeed = 1.5f;
        public float runningSpeed = 2.125f;
        public float sprintSpeed = 3f;
        /// <summary>
        /// Divisor applied to the agent velocity each stopped frame until it falls to
        /// fullStopSpeedThreshold or below.
        /// </summary>
        [SerializeField] private float speedDamper = 1.5f;
        [SerializeField] private float fullStopSpeedThreshold = 0.1f;

        protected Animator animator;
        private JG_AnimatorStateInfoCollector collector;
        private Rigidbody rb3d;
        private ActionsScheduler scheduler;

        [HeaderAttribute("Movement Type Settings")]
        [SerializeField] private float walkSpeedAnimMulti = 1f;
        [SerializeField] private float runSpeedAnimMulti = 1f;
        [SerializeField] private float sprintSpeedAnimMulti = 1f;
        [SerializeField] private bool instantMoveTypeChange = true;
        [SerializeField] private float moveTypeChangeDamper = .1f;
        [HeaderAttribute("Read Only")]
        [SerializeField] private MovementState m_movementState;
        [SerializeField] Transform body;
        public event Action<MoveType> onMoveTypeUpdated;
        /// <summary>
        /// Inspector value of useAnimMovement, kept so the value can be restored once no
        /// root-motion tag overrides it.
        /// </summary>
        bool startUseAnimMove;

        #region Unity Events
        protected virtual void Awake()
        {
            startUseAnimMove = useAnimMovement;
            animator = GetComponent<Animator>();
            scheduler = GetComponent<ActionsScheduler>();
            rb3d = GetComponent<Rigidbody>();
            // Pushes the serialized move type into agent speed and animator parameters before the
            // subclass's I_Awake runs.
            UpdateMoveType(moveType);
            I_Awake();
        }
        protected abstract void I_Awake();
        protected virtual void Update()
        {
            // Lock tags cancel any movement in progress, not just pause it.
            if (!CanMoveByTag())
            { 
                return;
            }

            if (!IsAgentEnabled)
            {
                return;
            }

            UpdateUseAnimMovement();
            UpdateMovementType();
            // Stopped: bleed off leftover agent velocity instead of continuing any path logic.
            if (!isMoving)
            {
                SlowDownAndStopAgent();
                return;
            }

            UpdateAgentDestination();

            // Nothing below can be judged until the agent has computed a path.
            if (AgentPathPending)
                return;

            FaceDesiredVelXZ();

            if (IsMovingByPath())
            {
                UpdateAnimByDesiredVel();
                return;
            }
            
            // Reached the path end (within stopping distance or no valid path); only a pending
            // final rotation keeps movement alive.
            if (IsRotatingToDestiRot())
            {
                TurnToDestiRotUpdate();
                return;
            }

            // Arrived with nothing left to turn to, which also clears the goal fields.
            Cancel();
        }

        protected virtual void OnAnimatorMove()
        {
            if (useAnimMovement)
            {
                if (isMoving)
                {
                    // Dividing by a zero delta time, for example while paused, would give an
                    // infinite velocity.
                    if (Mathf.Approximately(Time.deltaTime, 0))
                        return;

                    // Turns the frame's root motion into a velocity for the agent, scaled per axis
                    // by the body's local scale; e.g. deltaPosition (0, 0, 0.05) over 0.02 s gives
                    // (0, 0, 2.5), and a body scale of 2 makes that (0, 0, 5).
                    Vector3 veloctiy = animator.deltaPosition / Time.deltaTime;
                    Vector3 scale = Vector3.one; 

                    if (body)
                        scale = body.localScale;

                    veloctiy.x = veloctiy.x * scale.x;
                    veloctiy.y = veloctiy.y * scale.y;
                    veloctiy.z = veloctiy.z * scale.z;

                    AgentVelocity = veloctiy;
                    
                    transform.rotation = transform.rotation * animator.deltaRotation;
                }
                else
                { 
                    // When not moving, root motion is applied straight to the transform, bypassing
                    // the agent.
                    transform.position = transform.position + animator.deltaPosition;
                    transform.rotation = transform.rotation * animator.deltaRotation;
                }
            }
        }

        protected virtual void OnDisable()
        {
            Cancel();
        }
        #endregion

        #region Coordinations
        public void StartMoveAction(Vector3 pos, Quaternion? rot, MoveType mt)
        {
            UpdateMoveType(mt);
            StartMoveAction(pos, rot);
        }

        public void StartMoveAction(Vector3 pos, Quaternion? rot)
        {
            // Registers this mover as the scheduler's action before the move begins.
            scheduler.StartAction(this);
            MoveTo(pos, rot, moveType);
        }

        public void StartMoveAction(Transform pos, Quaternion? rot, MoveType mt)
        {
            UpdateMoveType(mt);
            StartMoveAction(pos, rot);
        }

        public void StartMoveAction(Transform pos, Quaternion? rot)
        {
            scheduler.StartAction(this);
            MoveTo(pos, rot, moveType);
        }

        /// <summary>
        /// Resets the state, the IsMoving animator flag, the agent and every goal field; runs on
        /// arrival, on lock tags and on disable.
        /// </summary>
        public void Cancel()
        {
            m_movementState = MovementState.Stopped;
            if (animator)
            {
                animator.SetBool("IsMoving", false);
            }
            if (IsAgentEnabled)
            {
                AgentIsStopped = true;
            }
            target = null;
            destiRot = null;
            destiPos = null;
        }
        #endregion
        #region MovementMethods
        private MovementState movementState
        {
            get { return m_movementState; }
            set
            {
                m_movementState = value;
            }
        }
        public void MoveTo(Vector3 pos, Quaternion? rot, MoveType mt)
        {
            target = null;
            destiRot = rot;
            destiPos = pos;

            // A given rotation selects ToPosWithRot so Update turns to it after arriving.
            MovementState ms = MovementState.ToPos;
            if (rot != null)
            {
                ms = MovementState.ToPosWithRot;
            }
            else
            {
                ms = MovementState.ToPos;
            }

            UpdateMoveType(mt);
            // May leave the state unchanged; see StartMovement.
            StartMovement(ms);
        }

        public void MoveTo(Vector3 pos, Quaternion? rot)
        {
            MoveTo(pos, rot, moveType);
        }

        public void MoveTo(Vector3 pos, MoveType mt)
        {
            MoveTo(pos, null, mt);
        }

        public void MoveTo(Vector3 pos)
        {
            MoveTo(pos, null, moveType);
        }

        public void MoveTo(Transform target)
        {
            MoveTo(target, null, moveType);
        }

        public void MoveTo(Transform target, MoveType mt)
        {

            MoveTo(target, null, mt);
        }

        /// <summary>
        /// The rotation is optional here; with one, the unit turns to it after reaching the target,
        /// without one it cancels on arrival.
        /// </summary>
        public void MoveTo(Transform target, Quaternion? rot, MoveType mt)
        {
            this.target = target;
            this.destiPos = null;
            this.destiRot = rot; 
            UpdateMoveType(mt);
            StartMovement(MovementState.ToTarget);
        }

        /// <summary>
        /// Returns destiPos if set, else the target's position, else the unit's own position, which
        /// IsFarByDist treats as already reached.
        /// </summary>
        public Vector3 GetPosToMoveTo()
        {
            Vector3 pos = transform.position;

            if (destiPos != null)
            {
                pos = (Vector3)destiPos;
            }
            else if (target != null)
            {
                pos = target.position;
            }

            return pos;

        }
        public void SetBody(GameObject owner, GameObject body)
        {
            // A null body keeps the previously set one.
            if(body)
                this.body = body.transform;
        }
        #endregion
        #region TurningMethods
        public bool TurnTo(Quaternion q)
        {
            // Returns false without turning while the animator holds a LockRotation tag.
            if (animator.IsAnimatorTag(ref collector, "LockRotation")) return false;
            Vector3 euler = q.eulerAngles;
            // Drops pitch and roll so only yaw is applied.
            if (euler.x != 0 || euler.z != 0)
            {
                euler.x = euler.z = 0;
                q = Quaternion.Euler(euler);
            }

            // Turns at most AgentAngularSpeed degrees per second; e.g. 120 at a 0.02 s frame gives
            // 2.4 degrees this frame.
            transform.rotation = 
                Quaternion.RotateTowards(transform.rotation, q, AgentAngularSpeed * Time.deltaTime);
                
            return !IsRotationFarFrom(q);
        }
        
        public bool TurnTo(Vector3 pos)
        {
            Vector3 destiPos = pos;
            Vector3 myPos = transform.position;

            destiPos.y = myPos.y = 0;

            Vector3 dirVec = destiPos - myPos;
            // Within 0.05 units horizontally counts as already facing, which also keeps
            // LookRotation away from a near-zero vector.
            if (dirVec.magnitude <= .05f)
            {
                return true;
            }

            Quaternion lookDir = Quaternion.LookRotation(dirVec);
            return TurnTo(lookDir);
        }
        #endregion MethodsEnd
        #region Utility
        public void UpdateMoveType(MoveType mt)
        {
            moveType = mt;
            AgentSpeed = GetMoveSpeed(mt);

            if(animator)
            {
                // Otherwise UpdateMovementType eases the float toward the new value each frame;
                // the enum's order gives Walk 0, Run 1, Sprint 2.
                if(instantMoveTypeChange)
                    animator.SetFloat("MovementType", (float)moveType);

                switch(moveType)
                {
                    case MoveType.Run:
                        animator.SetFloat("MoveSpeedMulti", runSpeedAnimMulti);
                        break;
                    case MoveType.Walk:
                        animator.SetFloat("MoveSpeedMulti", walkSpeedAnimMulti);
                        break;
                    case MoveType.Sprint:
                        animator.SetFloat("MoveSpeedMulti", sprintSpeedAnimMulti);
                        break;
                } 
            }

            // Listeners run after MoveSpeedMulti is written, so one that writes the same parameter
            // has the final say.
            onMoveTypeUpdated?.Invoke(mt);
        }

        public MoveType GetMoveType()
        {
            return moveType;
        }

        public bool IsHeading(Vector3 comparePos)
        {
            // True when the agent's current destination lies within stopping distance of
            // comparePos on the horizontal plane.
            Vector3 dirVec = AgentDestination - comparePos;
            dirVec.y = 0;
            return dirVec.magnitude < AgentStoppingDistance;
        }

        public bool IsMovingTowards(Vector3 pos)
        {
            bool isHeading = IsHeading(pos);
            bool canMove = CanMoveTo(pos);
            // Heading there counts only if the unit is already moving or is far enough away that a
            // move would start.
            return isHeading && (isMoving || canMove);
        }
        public bool CanMoveTo(Vector3 pos)
        {
            return IsFarByDist(pos);
        }
        public bool CanTurnTo(Quaternion rot)
        {
            return IsRotationFarFrom(rot);
        }
        #endregion
        #region PrivateMethods
        private void StartMovement(MovementState ms)
        {
            // With a disabled agent no move starts, but the goal fields set by MoveTo stay as
            // written.
            if (!IsAgentEnabled)
                return;

            bool rotCheck = destiRot != null ? IsRotationFarFrom((Quaternion)destiRot) : false;
            // Already within stopping distance and, if a rotation is set, within manualRotStopping
            // of it: the state is left as it was.
            if (!IsFarByDist(GetPosToMoveTo()) && !rotCheck) return;

            movementState = ms;

            AgentIsStopped = false;

        }
        private void TurnToDestiRotUpdate()
        {
            // Stops the walk animation during the in-place turn when configured or when root
            // motion drives movement.
            if (stopMoveAnimOnTargetRot || useAnimMovement)
            {
                animator.SetBool("IsMoving", false);
            }

            if (destiRot != null)
            {
                if (TurnTo((Quaternion)destiRot))
                {
                    Cancel();
                }
            }
            else
            {
                Debug.Log("Should not have come here, Ending Movement");
                Cancel();
            }
        }
        private bool IsFarByDist(Vector3 pos)
        {
            Vector3 dir = transform.position - pos;
            dir.y = 0;
            // Horizontal distance only; a goal exactly at stopping distance is not far.
            if (dir.magnitude > AgentStoppingDistance)
            {
                return true;
            }
            return false;
        }

        private bool IsRotationFarFrom(Quaternion q)
        {
            return Quaternion.Angle(transform.rotation, q) > manualRotStopping; 
        }

        private bool IsRotatingToDestiRot()
        {
            if (movementState == MovementState.ToPosWithRot
                || (movementState == MovementState.ToTarget && destiRot != null))
                return true;

            return false;
        }
        private bool IsMovingByPath()
        { 
            // Still walking while a valid path has more than stopping distance remaining.
            if (AgentIsPathValid && AgentRemainingDistance > AgentStoppingDistance)
                return true;
             
            return false;
        }
          
        private bool CanMoveByTag()
        {
            if (animator.IsAnimatorTag(ref collector, "LockAll", "LockMovement", "CustomAction", "KnockDown"))
            {
                Cancel();
                return false;
            }

            return true;

        }
        private void UpdateAnimByDesiredVel()
        {
            // Only ever sets the flag to true; Cancel and TurnToDestiRotUpdate clear it.
            if(AgentDesiredVelocity.magnitude > fullStopSpeedThreshold)
            {
                animator.SetBool("IsMoving", true);
            }
        }

        private void FaceDesiredVelXZ()
        {
            Vector3 desiredVelocity = AgentDesiredVelocity;
            desiredVelocity.y = 0;
            // A zero desired velocity has no direction to face, so the turn is skipped.
            if (desiredVelocity.magnitude > 0)
            {
                TurnTo(Quaternion.LookRotation(desiredVelocity));
            }
        }

        private void UpdateAgentDestination()
        {
            Vector3 posToMove = GetPosToMoveTo();
            if ((AgentDestination - posToMove).magnitude > dirtyPosThreshold)
            {
                AgentDestination = posToMove;
            }
        }

        /// <summary>
        /// Frame-by-frame decay: with speedDamper 1.5, a speed of 0.3 becomes 0.2, then about
        /// 0.133, then about 0.089, which is at or under 0.1 and is set to zero on the next frame.
        /// </summary>
        private void SlowDownAndStopAgent()
        {
            if (AgentVelocity.magnitude > fullStopSpeedThreshold)
            {
                AgentVelocity = AgentVelocity / speedDamper;
            }
            else
            {

                if (AgentVelocity != Vector3.zero)
                {
                    AgentVelocity = Vector3.zero;
                }
            }
        }

        private void UpdateUseAnimMovement()
        {
            // Forced-root tags win over IgnoreRoot; with neither, the inspector value returns.
            if (animator.IsAnimatorTag(ref collector, "ForcedRoot", "ForceRoot"))
            {
                useAnimMovement = true;
                return;
            }

            if (animator.IsAnimatorTag(ref collector, "IgnoreRoot"))
            {
                useAnimMovement = false;
                return;
            }

            useAnimMovement = startUseAnimMove;
        }

        private void UpdateMovementType()
        {
            if (animator)
            {
                if (!instantMoveTypeChange)
                {
                    animator.SetFloat("MovementType", (float)moveType, moveTypeChangeDamper, Time.deltaTime);
                }
            }
        }

        private float GetMoveSpeed(MoveType m)
        {
            switch (m)
            {
                case MoveType.Walk:
                    return walkingSpeed;
                case MoveType.Run:
                    return runningSpeed;
                case MoveType.Sprint:
                    return sprintSpeed;
                // Unreachable for the three declared values; falls back to walking speed.
                default:
                    return walkingSpeed;
            }
        }
        #endregion

        #region Mover Specific Props
        /// <summary>
        /// Subclasses map these onto their navigation agent; every movement decision above reads or
        /// writes the agent only through them.
        /// </summary>
        public abstract bool AgentUpdateRotation { get; set; }
        public abstract bool AgentIsPathValid { get; }
        public abstract bool AgentPathPending { get; }
        public abstract bool AgentIsStopped { get; set; }
        public abstract bool IsAgentEnabled { get; }
        public abstract Vector3 AgentDesiredVelocity { get; }
        public abstract Vector3 AgentVelocity { get; set; }
        public abstract float AgentAngularSpeed { get; }
        public abstract float AgentSpeed { get; set; }
        public abstract float AgentStoppingDistance { get; }
        public abstract float AgentRemainingDistance { get; }
        public abstract Vector3 AgentDestination { get; set; }
        #endregion
    }
}
