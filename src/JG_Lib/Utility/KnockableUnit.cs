using UnityEngine;
using DG.Tweening;
using System;

using System.Collections.Generic;
using System.Collections;
using JG_Lib.Characters;
using UnityEngine.AI;
using System.Linq;

namespace JG_Lib.Utility
{
    /// <summary>
    /// Try to handle knockback responsiabilty for us, however if you wanna do it own, just use this as param to call to do it own, values are given from KnockableUnit class fields.
    ///   for the big things like timelines or custom knock up stuff, use your own, but you should be ok, found us here.
    /// this should stick to the game, but if you inherit from this abd override the functions, i have given a lot of freeness to you, be specific, ask for lets say here is the damger which did this,
    ///    then then, you can bvе specific with little code change. but mostly try to use our methods to keep our system healthy.
    ///    damage system can be &quot;Damageable&quot; at this version, or our own code for instance, not inherit, use a componenet, too.
    /// </summary>
    public abstract class KnockableUnit : MonoBehaviour
    {
        [Header("Core(Pushing)")]
        [SerializeField] MultiFuncBool isKnockerDelayed = new MultiFuncBool(DecisionOperator.And, false);

        [Tooltip("if distance to damager obj, is less than this, use the sender")]
        [SerializeField]
        float damageSenderDistThreshold = .5f;

        [SerializeField]
        bool cancelMovement = true;


        [Header("KnockDown (On Ground)")]
        public bool canFallToGround;

        [Header("Read Only")]
        [SerializeField]
        Vector3 knockPoint = Vector3.zero;

        public KnockBackData lastKnockBackData { get; private set; }           // this will help us after we apply knock, so we can use it relative to have any other effects.



        Mover mover;

        public event Action onKnockStarted, onReachedKnockPoint, onKnockedBack,
            onKnockedDown, onCompletedKnockdownAnim;


        bool isMovingToKonckPoint;
        bool isInKnockDownAnim;

        public bool IsBeingKnocked { get => isMovingToKonckPoint || isInKnockDownAnim; }


        protected virtual void Start()
        {
            mover = GetComponent<JG_Lib.Characters.Mover>();

            var items = GetComponentsInChildren<IKnockableUnitWaiter>();

            foreach (var item in items)
            {
                isKnockerDelayed.Connect(item.IsKnockingDelayed);
            }
        }

        Tween knockTween;
        int lastPriority = int.MinValue;
        Coroutine knockBackStarter;


        /// <summary>
        /// own version.... </summary>
        /// <param name="knockData"></param>
        /// <param name="onRecovered"></param>
        public void ApplyKnock(KnockBackData knockData, Action onRecovered)
        {
            // Knock is refused whenever the subclass rule says no; nothing is queued for later.
            if (!CanBeKnocked())
            {
                Debug.Log("Cant be knocked back?" + name, gameObject);

                CanBeKnocked();
                return;
            }

            // While a knock is still moving, a new one must have strictly higher priority; equal
            // priority keeps the running knock.
            var kp = knockData.priority;
            if (isMovingToKonckPoint)
                if (kp <= lastPriority)
                {
                    print("Cant apply knock due to priority issue");
                    return;
                }

            // Stored before the coroutine starts because GetKnockCoords reads lastKnockBackData
            // rather than its argument.
            lastKnockBackData = knockData;

            if (isMovingToKonckPoint)
                if (kp > lastPriority)
                {
                    // A higher-priority knock stops the old tween, so its OnComplete never runs
                    // and the old onRecovered callback is not called.
                    if (knockTween != null)
                        knockTween.Kill();
                }

            // Only one pending delayed knock exists; a newer accepted knock replaces the waiting
            // one.
            if (knockBackStarter != null)
                this.KillCoro(ref knockBackStarter);

            // Set now, not when movement starts, so the priority check also covers the delay and
            // waiting phase.
            isMovingToKonckPoint = true;
            lastPriority = kp;

            // The OnComplete of the tween resets lastPriority to int.MinValue, so any later knock
            // is accepted once this one lands.
            knockBackStarter = StartCoroutine(DelayedKnockBehavior(knockData, onRecovered));
        }

        /// <summary>
        /// The target point is computed before the delay, from where the unit stands when it is
        /// hit, not where it is after waiting.
        /// </summary>
        IEnumerator DelayedKnockBehavior(KnockBackData knockData, Action onRecovered)
        {
            Vector3 dir;
            GetKnockCoords(out knockPoint, out dir);

            yield return new WaitForSeconds(knockData.knockDelay);

            // wait to finish of something
            while (isKnockerDelayed.GetResult())
                yield return 0;


            // Pending path movement is cancelled only after the waiters release, so the mover
            // keeps working during the delay.
            if (mover && cancelMovement)
                mover.Cancel();

            DoKnock(onRecovered, dir);
        }

        /// <summary>
        /// Pushes away from the damager object on the XZ plane, but switches to the sender's
        /// position when the unit is very close to the damager or nearer to the sender than the
        /// damager is.
        /// </summary>
        void GetKnockCoords(out Vector3 knockPoint, out Vector3 dir)
        {
            // assume we attacked from damager

            var myPos = transform.position;

            // fix to xz
            // from damager position
            Vector3 dirToKnockCap = myPos - lastKnockBackData.GetContactPoint(KnockBackData.AwayType.FromDamagerObj); dirToKnockCap.y = 0f;
            var dirToKnockCapMag = dirToKnockCap.magnitude;

            float rad = 0f;

            // from sender position
            Vector3 dirToSender = myPos - lastKnockBackData.GetContactPoint(KnockBackData.AwayType.FromSender); dirToSender.y = 0f;
            var dirToSenderMag = dirToSender.magnitude;

            // calc the threshold, we give damage,and damager is 1m away from us
            // if attacker is only 3m away from us , we are on the goal its wrong value,,
            // we should do our calc froom sender view

            var thresholdDist = lastKnockBackData.GetDistFromSenderToDamager();

            // if we are really close, or inside the damager threshold dist, then 
            if (dirToKnockCapMag <= damageSenderDistThreshold || dirToSenderMag <= thresholdDist)
            {
                // then calc from the sender to us
                dirToKnockCap = myPos - lastKnockBackData.GetContactPoint(KnockBackData.AwayType.FromSender); dirToKnockCap.y = 0f;

                if (lastKnockBackData.damageSender)
                {
                    // With the sender as origin, the push is lengthened by twice the sender's
                    // radius so the unit ends up past its body.
                    rad = lastKnockBackData.damageSender.transform.GetRad(.1f) * 2f;
                }
            }

            // If the unit sits exactly on the origin in XZ, dir is zero and knockPoint stays at
            // the current position.
            dir = dirToKnockCap.normalized;

            // Example: dist value 1.5 and rad 0.4 give a point 1.9 units away along dir.
            knockPoint = transform.position + dir * (lastKnockBackData.dist.GetValue() + rad);

            // make sure we get navigable pos
            var height = transform.GetHeigth(3f);
            // The raw point is replaced with a reachable spot on the nav mesh, which may be closer
            // or may even be the start position.
            knockPoint = transform.position.GetNavigablePos(knockPoint, height);
        }

        void DoKnock(Action callBack, Vector3 dir)
        {
            onKnockStarted?.Invoke();

            // Knock-down needs both the data flag and this unit's permission; otherwise it is a
            // plain push.
            if (lastKnockBackData.knockDownData.doesWork && canFallToGround)
            {
                FallToGround();
                onKnockedDown?.Invoke();
            }
            else
            {
                onKnockedBack?.Invoke();
            }

            // A Rigidbody is required; the tween moves it with MovePosition on the fixed update so
            // physics keeps up with it.
            var rb3d = GetComponent<Rigidbody>();

            var startPos = rb3d.position;
            float lerper = 0f;
            // The tween drives a 0..1 value over dur seconds and lerps from the start position to
            // the fixed knockPoint.
            knockTween = DOTween.To(() => lerper, f => lerper = f, 1f, lastKnockBackData.dur)
                .SetEase(lastKnockBackData.ease).SetUpdate(UpdateType.Fixed)
                .OnUpdate(() => rb3d.MovePosition(Vector3.Lerp(startPos, knockPoint, lerper)))
                .OnComplete(() =>
                {
                    // onRecovered fires when the push distance is reached, which can be before the
                    // knock-down animation ends.
                    callBack?.Invoke();

                    onReachedKnockPoint?.Invoke();

                    isMovingToKonckPoint = false;
                    lastPriority = int.MinValue;
                    knockTween = null;
                });
        }

        void FallToGround()
        {
            var knockDownData = lastKnockBackData.knockDownData;

            var anim = GetComponent<Animator>();
            anim.CrossFade(knockDownData.GetAnim(), knockDownData.knockAnimTrans);

            isInKnockDownAnim = true;
            // IsBeingKnocked stays true until a random duration from knockAnimDur has passed.
            this.InvokeDelayed(knockDownData.knockAnimDur.GetValue(), () =>
            {
                isInKnockDownAnim = false;

                onCompletedKnockdownAnim?.Invoke();

                // climb up
                anim.SetTrigger("MoveActionForward");
            });
        }

        /// <summary>
        /// Checked first on every ApplyKnock call.
        /// </summary>
        protected abstract bool CanBeKnocked();
    }

    [Serializable]
    public class KnockDownData
    {
        public bool doesWork;

        [Serializable]
        public class KnockDownAnim : IYFisher
        {
            public int weigth = 1;
            public string animName = "Knock Down 0";

            public int GetWeigth() => weigth;
        }

        [SerializeField] List<KnockDownAnim> anims = new List<KnockDownAnim>();
        public string GetAnim()
        {
            var rndInd = anims.GetRndElement();
            // A negative index means no clip could be chosen, so an empty state name is returned.
            if (rndInd < 0) return "";

            return anims[rndInd].animName;
        }

        public float knockAnimTrans = .1f;
        public MinMaxRange knockAnimDur = new MinMaxRange(.2f, 3f, .7f, 1.1f);
    }


    [Serializable]
    public class KnockBackData
    {
        [HideInInspector] public GameObject damageSender;
        [HideInInspector] public GameObject vDamagerObj;
        [HideInInspector] public GameObject target;
        [HideInInspector] public Vector3 hitPoint;
        [HideInInspector] public float damageVal;
        [HideInInspector] public bool isKillKnock;


        public MinMaxRange dist = new MinMaxRange(.1f, 2f, 1f, 2f);
        public Ease ease = Ease.InCubic;
        public float dur = .2f, knockDelay;
        public int priority;
        public KnockDownData knockDownData = new KnockDownData();

        public enum AwayType { FromSender, FromHitPoint, FromDamagerObj }

        /// <summary>
        /// Sender and damager modes read the object transforms, so the matching object must be set
        /// before these are used.
        /// </summary>
        public Vector3 GetContactPoint(AwayType awayType)
        {
            switch (awayType)
            {
                case AwayType.FromSender:
                    return damageSender.transform.position;
                case AwayType.FromDamagerObj:
                    return vDamagerObj.transform.position;
                default:
                    return hitPoint;
            }

        }

        /// <summary>
        /// By default this is the horizontal distance only; height difference is ignored.
        /// </summary>
        public float GetDistFromSenderToDamager(bool ignoreY = true)
        {
            var pos0 = GetContactPoint(AwayType.FromSender);
            var pos1 = GetContactPoint(AwayType.FromDamagerObj);

            var dir = pos0 - pos1;
            if (ignoreY) dir.y = 0;

            return dir.magnitude;
        }
    }
}
