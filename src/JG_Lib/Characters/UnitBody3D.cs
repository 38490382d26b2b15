using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using JG_Lib.Utility;
using JG_Lib.AI;
#if UNITY_EDITOR
using DDebug;
#endif
#if DOTWEEN
using DG.Tweening;
#endif

namespace JG_Lib.Characters
{
    [RequireComponent(typeof(Rigidbody))]
    public abstract class UnitBody3D : UnitController
    {
        public AI_LineSightTester lineSightTester { get; private set; }

        [HeaderAttribute("Attack Data")]
        [SerializeField] private int m_attackType;
        [SerializeField] private AttackPatternSO attackPattern;
        public MinMaxRange timeBetweenAttacks = new(.1f, 2f, .1f, .5f);
        [TooltipAttribute("transition duration for attack cancellation")]
        [SerializeField] private float autoCancelCrossFadeDur = .2f;
        [TooltipAttribute("Auto Cancel Attack, on out of range")]
        [SerializeField] private bool autoCancelOnOutOfRange;
        public enum TakeDamageLimiters { LimitWhileKnocked, LimitInHurtAnim, LimitInHurtState, LimitWhileSleeping
        }
        [HeaderAttribute("Hurt")]
        [SerializeField] private List<TakeDamageLimiters> damageReciptionLimiters = new();
        public virtual Func<bool> ExtCanTakeDamage 
        { 
            get
            {
                if (!enabled)
                {
                    return () => { return true; };
                }

                return () =>
                {
                    if (!isAwake && damageReciptionLimiters.Contains(TakeDamageLimiters.LimitWhileSleeping))
                        return false;

                    if (knockableUnit && knockableUnit.IsBeingKnocked && damageReciptionLimiters.Contains(TakeDamageLimiters.LimitWhileKnocked))
                        return false;

                    if(isHurtingByAnim && damageReciptionLimiters.Contains(TakeDamageLimiters.LimitInHurtAnim))
                        return false;

                    if (IsInHurtState && damageReciptionLimiters.Contains(TakeDamageLimiters.LimitInHurtState))
                        return false;

                    if (animator && IsAnimatorTag("BlockDamage", "Block Damage", "Immortal", "Immortality"))
                        return false;

                    return true;
                };
            }
            
             
        }
        [HeaderAttribute("Read Only")]
        [SerializeField] AttackCycleUsableData currentCycle = new();

        public event Action<UnitBody3D> onAttackCycleEnded;
        protected KnockableUnit knockableUnit;
        protected Fighter m_fighter;
        CharaHurt charaHurt;
        AttackPatternProcessor attackPatternProccessor;

        public AttackCycleUsableData GetCurrentCycle()
        {
            if (currentCycle.attacks.Count > 0)
            {
                return currentCycle;
            }
            if (!attackPatternProccessor.IsFilled())
            {
                attackPatternProccessor = new(attackPattern, m_attackType);
            }
            currentCycle = attackPatternProccessor.PopCycle();
            return currentCycle;
        }

        public override float GetAttackStartRange()
        {
            return m_fighter.GetAttackStartRange();
        }
        public override float GetAttackEndRange()
        {
            return m_fighter.GetAttackEndRange();
        }

        #region Unity Event Functions
        protected override void Reset()
        {
            base.Reset();
            this.TryAddComponent<AI_MoveTypeHelper>();
            this.TryAddComponent<BoxCollider>();
            this.TryAddComponent<Animator>();
            this.TryAddComponent<Fighter>();
            GetComponent<Rigidbody>().isKinematic = true;
            this.TryAddComponent<JG_SimpleTargetsDetector>();
            this.TryAddComponent<NavAgentPriorityRandomizer>();
            this.TryAddComponent<Honor.Utility.SpawnRNDOnDeath>();
            this.TryAddComponent<CharaHurt>();
        }
        protected override void I_Awake()
        {
            base.I_Awake();
            lineSightTester = GetComponent<AI_LineSightTester>();
            attackPatternProccessor = new(attackPattern, m_attackType);
            m_fighter = GetComponent<Fighter>();
            charaHurt = GetComponent<CharaHurt>();
            knockableUnit = GetComponent<KnockableUnit>();

            if (m_fighter)
            {
                m_fighter.UpdateAttackType(m_attackType);

            }

            if(m_fighter != null)
                m_fighter.onAttackCycleEnded += () => { onAttackCycleEnded?.Invoke(this); };

        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void Update()
        {
            base.Update();
            if (autoCancelOnOutOfRange && m_fighter)
            {
                bool isThisRestCycle = m_fighter.IsInCancellationTime();

                bool isAttacking = m_fighter.IsAttacking;
                bool isFarFromTarget =
                    !m_fighter.IsActiveAttackTargetInRange(GetAttackEndRange());

                if (isAttacking && isThisRestCycle && isFarFromTarget && animator)
                {
                    if (animator.HasState(0, Animator.StringToHash(idleState)))
                        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(idleState))
                        {
                            animator.CrossFade(idleState, autoCancelCrossFadeDur);
                        }

                }
            }
        }
        #endregion
        #region Overrides
        public override void WakeUp()
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = true;
            }
            if (GetComponent<UnityEngine.AI.NavMeshAgent>())
            {
                GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            }
            base.WakeUp();
        }

        public override void GoToSleep()
        {
            if (GetComponent<Collider>())
            {
                GetComponent<Collider>().enabled = false;
            }
            if (GetComponent<UnityEngine.AI.NavMeshAgent>())
            {
                GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            }
            base.GoToSleep();
        }

        /// <summary>
        /// Will use <see cref="NavMeshAgent"/> in scene, if not <br></br> 
        /// Will use <see cref="Rigidbody.MovePosition(Vector3)"/> instead
        /// </summary>
        public override void Teleport(Vector3 position)
        {
            // if we have navmeshAgents
            NavMeshAgent nma = GetComponent<NavMeshAgent>();
            if (nma)
            {
                nma.Warp(position);
                return;
            }

            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb)
            {
                rb.MovePosition(position);
                return;
            }

            base.Teleport(position);
        }

        public int GetNavMask()
        {
            NavMeshAgent nma = GetComponent<NavMeshAgent>();
            if (nma)
            {
                return nma.areaMask;
            }
            return -1;
        }
        #endregion
        #region Kill Handleing
        public override void OnKillContact(int damage, Transform source)
        {
            if (charaHurt)
            {
                charaHurt.OnHurt(false);
            }
            base.OnKillContact(damage, source);
        }

        protected override void TriggerDeathAnimation()
        {
            base.TriggerDeathAnimation();
            if (charaHurt)
            {
                charaHurt.OnDeath();
            }
        }

        protected override void TriggerHurtAnimation()
        {
            base.TriggerHurtAnimation();
            if (charaHurt)
            {
                charaHurt.OnHurt(true);
                if (!animator)
                {
                    this.InvokeDelayed(charaHurt.timeToFinishHurt, A_OnHurtEnded);
                }
            }
        }
        #endregion
        #region Detector
        protected JG_SimpleTargetsDetector m_detector;
        protected JG_SimpleTargetsDetector detector
        {
            get
            {
                if (!m_detector)
                {
                    m_detector = GetComponent<JG_SimpleTargetsDetector>();
                }
                return m_detector;
            }
        }
        public override GameObject GetClosestTarget
        {
            get
            {
                if (!detector)
                    return player;

                GameObject go = detector.GetClosestHighestTarget();
                if (go)
                    return go;

                go = detector.GetClosestTarget();

                if (!go)
                {
                    return player;
                }

                return go;
            }
        }
        #endregion

        protected override Type GetDefIdleOnlyState()
        {
            return typeof(AI_ReactionControlledState);
        }
    }
}
