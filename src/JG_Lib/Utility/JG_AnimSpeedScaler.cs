/*
 * Plays queued changes to an Animator's speed one at a time. PushChange appends data to a
 * first-in, first-out list. A coroutine started in OnEnable checks the list once per frame and
 * takes the head. It tweens to the target speed, holds it for a set time or until
 * CancelInfiniteWait, then tweens back to the speed read before that entry unless
 * keepNewSpeedOnDone is set. ClearAllChanges empties the list and restarts the loop, and
 * subclasses can redirect reads and writes by overriding GetAnimSpeed and SetAnimSpeed.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static JG_Lib.Utility.JG_AnimSpeedApplier;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class JG_AnimSpeedScalerData
    {
        [Tooltip("Target speed for the animator to reach")]
        public float targetSpeed;
        [Tooltip("Lerp settings to reach the target speed on the animator, zero lerp dur means instant")]
        public JG_ScalerLerpSettings entryLerp = new JG_ScalerLerpSettings();
        [Tooltip("time in millieseconds to reach the target speed use -100 to wait infinitely (or until we call the CancelInfinite)")]
        [SerializeField]
        private float timeInTargetSpeedMS = 100;
        /// <summary>
        /// Milliseconds to seconds: the default 100 gives 0.1 s, and -100 gives -0.1, which the
        /// update loop treats as an infinite hold.
        /// </summary>
        public float timeIntargetSpeed { get { return timeInTargetSpeedMS / 1000; } }
        [Tooltip("Lerp settings to restore the speed on the animator to the original value, zero lerp dur means instant")]
        public JG_ScalerLerpSettings outroLerp = new JG_ScalerLerpSettings();
        [Tooltip("if there are other queued effects on the character, if this is true, we'll cancel them and use this, if false we add this effect to the queue")]
        public bool clearAllChanges = false;
        public bool keepNewSpeedOnDone = false;

        public bool IsValid()
        {
            // Always true, so the validity check in the update loop skips no entry.
            return true;
        }
    }

    [DisallowMultipleComponent]
    // Handles changing the speed of an animator
    public class JG_AnimSpeedScaler : MonoBehaviour
    {
        [Header("Read Only")]
        [SerializeField]
        private JG_AnimSpeedScalerData activeScaler = new JG_AnimSpeedScalerData();
        [SerializeField]
        private List<JG_AnimSpeedScalerData> scalers = new List<JG_AnimSpeedScalerData>();
        protected Animator animator;
        /// <summary>
        /// Holds the running speed tween so the next transition can kill it first.
        /// </summary>
        private Tween t;
        private bool isInInfiniteWait = false;
        protected virtual void OnEnable()
        {
            // The Animator must be on the same GameObject for the base speed accessors to work.
            animator = GetComponent<Animator>();
            // Stopping first keeps a re-enable from running two update loops at once.
            StopAllCoroutines();
            StartCoroutine(CharaTimeScalerUpdate());
        }

        protected virtual float GetAnimSpeed()
        {
            return animator.speed;
        }

        protected virtual void SetAnimSpeed(float newSpeed)
        {
            animator.speed = newSpeed;
        }

        private IEnumerator CharaTimeScalerUpdate()
        {
            while (true)
            {
                // Waiting a frame at the top means at most one entry starts per frame.
                yield return 0;

                // we have queued changes
                if (scalers.Count > 0)
                {
                    activeScaler = scalers[0];
                    scalers.RemoveAt(0);

                    if (!activeScaler.IsValid())
                        continue;

                    isInInfiniteWait = activeScaler.timeIntargetSpeed < 0;

                    // Read before the entry tween, so the outro goes back to the speed this entry
                    // started from, for example 1 after an entry that dropped it to 0.2.
                    var oldSpeed = GetAnimSpeed();

                    yield return StartCoroutine(TweenToTargetSpeed(activeScaler.entryLerp, activeScaler.targetSpeed));

                    // Polled each frame until CancelInfiniteWait clears the flag.
                    while (isInInfiniteWait)
                    {
                        yield return 0;
                    }

                    // A zero hold skips waiting; a negative one was already handled by the
                    // infinite wait.
                    if (activeScaler.timeIntargetSpeed > 0)
                        yield return new WaitForSeconds(activeScaler.timeIntargetSpeed);


                    if (!activeScaler.keepNewSpeedOnDone)
                        yield return StartCoroutine(TweenToTargetSpeed(activeScaler.outroLerp, oldSpeed));

                    activeScaler = new JG_AnimSpeedScalerData();

                }
            }
        }

        // smoothly scales to a target value
        private IEnumerator TweenToTargetSpeed(JG_ScalerLerpSettings lerpSettings, float targetSpeed)
        {
            // Killing the previous tween keeps two tweens from writing the speed at once.
            if (t != null && t.IsActive())
                t.Kill();

            if (lerpSettings.lerpDur > 0)
            {
                float lerper = 0;
                float startVal = GetAnimSpeed();

                // Tweens a 0 to 1 parameter with the chosen ease on fixed updates and lerps from
                // the starting speed; for a start of 1 and a target of 0, a parameter of 0.5 gives
                // 0.5. The coroutine waits lerpDur in scaled time, not for the tween's own end.
                t = DOTween.To(() => lerper, (f) => lerper = f, 1, lerpSettings.lerpDur).
                    SetEase(lerpSettings.ease).SetUpdate(UpdateType.Fixed).
                    OnUpdate(() =>
                    {
                        float val = Mathf.Lerp(startVal, targetSpeed, lerper);
                        SetAnimSpeed(val);
                    });

                yield return new WaitForSeconds(lerpSettings.lerpDur);
                t = null;
            }
            else
            {
                // A lerp duration of zero or less sets the speed at once.
                SetAnimSpeed(targetSpeed);
            }
        }

        public virtual void CancelInfiniteWait()
        {
            if (isInInfiniteWait)
                isInInfiniteWait = false;
        }

        public virtual void PushChange(JG_AnimSpeedScalerData data)
        {
            if (data == null)
                data = new JG_AnimSpeedScalerData();

            // Clearing before the add makes this entry the next one played.
            if (data.clearAllChanges)
            {
                ClearAllChanges();
            }

            scalers.Add(data);
        }

        public virtual void ClearAllChanges()
        {
            scalers.Clear();
            // Restarting drops the active entry without its outro, so the speed stays wherever it
            // was.
            StopAllCoroutines();
            StartCoroutine(CharaTimeScalerUpdate());
        }
    }
}
