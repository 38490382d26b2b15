using UnityEngine;
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Collections;

#if DOTWEEN
using DG.Tweening;
#endif

namespace JG_Lib.Characters
{
    public class AI_MoveTypeHelper : MonoBehaviour
    {
        [HeaderAttribute("Movement")]
        public bool randomizeTypeOnEnable;
        [SerializeField] private float runSpeedMulti = 1;
        [SerializeField] private float walkSpeedMulti = 1;
        [SerializeField] private float sprintSpeedMulti = 1;
        private Mover mover;
        private Animator animator;

        private void Awake()
        {
            mover = GetComponent<Mover>();
            animator = GetComponent<Animator>();
            mover.onMoveTypeUpdated += OnMoveTypeUpdated;
        }

        private void OnEnable()
        {
            RandomizeMoveType();
        }

        public void UpdateMoveType(Mover.MoveType newMoveType)
        {
            GetComponent<Mover>().UpdateMoveType(newMoveType);
        }
        private void RandomizeMoveType()
        {
            if (!randomizeTypeOnEnable)
                return;

            Mover.MoveType mt = GetComponent<Mover>().GetMoveType();
            if (randomizeTypeOnEnable)
            {
                mt = Extentions.GetRndEnumVal<Mover.MoveType>();
                UpdateMoveType(mt);
            }
        }
        void OnMoveTypeUpdated(Mover.MoveType newType)
        {
            switch (newType)
            {
                case Mover.MoveType.Walk:
                    animator.SetFloat("MoveSpeedMulti", walkSpeedMulti);
                    return;
                case Mover.MoveType.Run:
                    animator.SetFloat("MoveSpeedMulti", runSpeedMulti);
                    return;
                case Mover.MoveType.Sprint:
                    animator.SetFloat("MoveSpeedMulti", sprintSpeedMulti);
                    return;
                default:
                    Debug.LogWarning("Undefined State, Please Investigate " + newType.ToString());
                    break;
            }
        }
    }

    public class AI_RandomIdle : MonoBehaviour
    {
        [SerializeField] private int idleAnimsCount = 2;
        [SerializeField] private float timeToIdle = 6;

        private Animator animator;
        private Mover mover;
        private Fighter fighter;
        private float counter;
        private bool isInRandomIdle;
        private bool isMoving
        {
            get
            {
                return mover && mover.isMoving;
            }
        }
        private bool isFighting
        {
            get
            {
                return fighter && fighter.IsAttacking;
            }
        }

        private void Start()
        {
            animator = GetComponent<Animator>();
            mover = GetComponent<Mover>();
            fighter = GetComponent<Fighter>();
        }
        private void Update()
        {
            if (isMoving || isFighting)
            {
                counter = 0;
                ExitIdle();
                return;
            }

            counter += Time.deltaTime / timeToIdle;

            if (counter < 1)
                return;

            counter = 0;
            EnterIdle();
        }

        void EnterIdle()
        {
            if (isInRandomIdle)
            {
                return;
            }

            isInRandomIdle = true;
            animator.SetBool("IsInRandomIdle", isInRandomIdle);

            int rndVal = Random.Range(0, idleAnimsCount);
            animator.SetInteger("RandomIdleAnim", rndVal);
        }
        void ExitIdle()
        {
            if (!isInRandomIdle)
                return;

            isInRandomIdle = false;
            animator.SetBool("IsInRandomIdle", isInRandomIdle);
        }
    }

    public class ColorBlinker : MonoBehaviour
    {
        [HeaderAttribute("Read Only")]
        [SerializeField] private MatColorControllerGroup controlGroup;
        [SerializeField] ColorBlinkerProfile profile;
        private Coroutine blinkingCoro;
        bool isBlinking
        {
            get
            {
                return blinkingCoro != null;
            }
        }
        public void StartBlinking(MatColorControllerGroup group, ColorBlinkerProfile profile)
        {
            if (!group)
            {
                return;
            }

            if (!profile)
            {
                return;
            }

            if (isBlinking)
                return;

            controlGroup = group;
            this.profile = profile;

            blinkingCoro = StartCoroutine(StartNewBlink());
        }

        public void StopBlinking()
        {
            if (!isBlinking)
                return;

            this.KillCoro(ref blinkingCoro);
            controlGroup.TurnOff();
        }

        IEnumerator StartNewBlink()
        {
            yield return 0;

            for (int count = profile.blinkCount; count > 0; count--)
            {
                float dur = controlGroup.TurnOn();
                yield return new WaitForSeconds(dur + profile.timeBetweenBlinks);
                dur = controlGroup.TurnOff();
                yield return new WaitForSeconds(dur);
            }
            
            blinkingCoro = null;
        }
    }
}
