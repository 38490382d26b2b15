/*
 * Base StateMachineBehaviour that stores data about its animator state and tracks whether the
 * state is entered and how far it has run. Entry and exit adjust an entry counter and add or
 * remove this behaviour in a collector obtained from the Animator. Update callbacks split Unity's
 * normalized time into completed loops and the fraction of the current loop. Derived behaviours
 * read these values through the Get properties and override infoType to set their category, while
 * the state name, clip name, duration and speed come from outside through the Set methods.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_AnimatorStateInfo : StateMachineBehaviour
    {
        [HideInInspector] [SerializeField] protected string stateName = "";
        [HideInInspector] [Tooltip("Clip can be a blend tree")] [SerializeField] protected string animClipName = "";
        /// <summary>
        /// Basis of every seconds and milliseconds getter; stateSpeed is not applied to it.
        /// </summary>
        [HideInInspector] [Tooltip("if its a single clip its full dur, if it is blend tree than avg")] [SerializeField] protected float animAvgDur;
        [HideInInspector] [SerializeField] protected float stateSpeed = 1f;
        [HideInInspector] [SerializeField] protected int layerIndex = 0;
        [HideInInspector] [SerializeField] protected string fullPathName = "";
        [HeaderAttribute("Read Only")]
        [SerializeField] protected int m_EntriesCount = 0;
        [SerializeField] protected float totalRunTimeAsPercent = 0f;
        [SerializeField] bool m_debugRunTime = false;
        [SerializeField] int framesInAnime = 0;
        protected string touchedName = "";
        protected JG_AnimatorStateInfoCollector collector;


        /// <summary>
        /// Completed loops, the integer part of the last normalized time.
        /// </summary>
        protected int loopCount = 0;

        protected float runTimeAsPercent = 0f;
        float startTime;
        /// <summary>
        /// Not serialized, so renaming happens at most once for each loaded instance.
        /// </summary>
        bool wasTouched;
        public virtual string GetTouchedName
        {
            get
            {
                TouchState();
                return touchedName;
            }
        }
        public virtual string GetFullPathName
        {
            get
            {
                return fullPathName;
            }
        }




        public virtual string GetStateName => stateName;
        public virtual string GetClipName => animClipName;
        public virtual float GetAnimDur => animAvgDur;
        public virtual float GetStateSpeed => stateSpeed;
        public virtual int GetLayerIndex => layerIndex;
        public virtual float GetNormalizedTime => runTimeAsPercent;
        public virtual float GetLastFracTime => runTimeAsPercent;
        public virtual float GetRunTimeAsPercent => runTimeAsPercent;
        /// <summary>
        /// Based on the fraction of the current loop: at 0.3 of a 2 s clip it gives 1.4 s.
        /// </summary>
        public virtual float GetRemainingTimeInSeconds => (1 - GetNormalizedTime) * GetAnimDur;
        public virtual float GetRemainingTimeNormalized => 1 - GetNormalizedTime;
        public virtual int GetLoopsCount => loopCount;
        public virtual float GetTotalRunTimeAsPercent => totalRunTimeAsPercent;
        public virtual float GetTotalRunTimeInSeconds => totalRunTimeAsPercent * animAvgDur;
        public virtual float GetRunTimeInSeconds => runTimeAsPercent * animAvgDur;
        public virtual float GetRunTimeInMS => runTimeAsPercent * animAvgDur * 1000;
        public virtual bool isEntered => m_EntriesCount > 0;

        public JG_AnimatorStateDataType InfoType => infoType;

        /// <summary>
        /// Entering while already entered logs, resets to 0 and counts once; an exit that leaves
        /// any count other than 0 (an exit without an enter gives -1) logs and forces 0.
        /// Registration is added on enter and removed on exit, keyed by infoType.
        /// </summary>
        protected void SetIsEntered(Animator animator, bool toState)
        {
            collector = animator.GetCollector(ref collector);
            if (toState)
            {
                if (m_EntriesCount > 0)
                {
                    Debug.LogWarning(name + " :: " + GetFullPathName + " :: " + animator + " :: Was already entered, but we are trying to enter it again?, Please Investigate, forcing entry to be only once");
                    m_EntriesCount = 0;
                }

                m_EntriesCount = m_EntriesCount + 1;
                if (isEntered)
                {
                    collector.AddStateInfo(this, infoType);
                }
            }
            else
            {
                m_EntriesCount = m_EntriesCount - 1;
                if (m_EntriesCount != 0)
                {
                    Debug.LogWarning(name + " :: " + GetFullPathName + " :: " + animator + " :: Was Entered More Than Once, Please Investigate, setting entries to forceful zero");
                    m_EntriesCount = 0;
                }
                if (!isEntered)
                {
                    collector.RemoveStateInfo(this, infoType);
                }
            }
        }

        protected virtual JG_AnimatorStateDataType infoType => JG_AnimatorStateDataType.Other;

        /// <summary>
        /// Builds a name from infoType, state name and instance id and renames the behaviour object
        /// to it, so instances on the same state stay distinguishable.
        /// </summary>
        public virtual void TouchState()
        {
            if (wasTouched) return;
            wasTouched = true;
            touchedName = InfoType.ToString() + "-" + stateName + "-" + GetInstanceID();
            name = touchedName;
        }

        /// <summary>
        /// Only in play mode, so editor loading leaves the asset name unchanged.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (Application.isPlaying)
            {
                TouchState();
            }
        }
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (m_debugRunTime)
            {
                startTime = Time.time;
            }
            framesInAnime = 0;
            SetIsEntered(animator, true);
            runTimeAsPercent = 0f;
            totalRunTimeAsPercent = 0f;
            loopCount = 0;
            TouchState();
            // Until the first update overwrites it, the run fraction holds this frame's
            // Time.deltaTime.
            runTimeAsPercent += Time.deltaTime;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            framesInAnime = 0;
            SetIsEntered(animator, false);
            runTimeAsPercent = 0f;
            totalRunTimeAsPercent = 0f;
            loopCount = 0;
            base.OnStateExit(animator, stateInfo, layerIndex);
            // startTime is set only when debugging was also on at entry.
            if (m_debugRunTime)
            {
                var totalTimeInAnimState = Time.time - startTime;
                Debug.LogWarning("Total Time In " + GetFullPathName + " :: " + totalTimeInAnimState.ToString());
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            framesInAnime++;
            // For normalized 2.3 this gives loopCount 2, total 2.3 and run fraction 0.3; when the
            // count changes, OnLoopCountUpdated(old, new) is called before loopCount is updated.
            int currLoopCount = Mathf.FloorToInt(stateInfo.normalizedTime);
            if (currLoopCount != loopCount)
            {
                OnLoopCountUpdated(loopCount, currLoopCount);
                loopCount = currLoopCount;
            }
            totalRunTimeAsPercent = stateInfo.normalizedTime;
            runTimeAsPercent = totalRunTimeAsPercent - loopCount;
        }

        public override string ToString()
        {
            return stateName + "_" + base.ToString();
        }

        /// <summary>
        /// Hook for derived classes, called with the previous and the new loop count.
        /// </summary>
        protected virtual void OnLoopCountUpdated(int oldLoopCount, int newLoopCount)
        {

        }

        public virtual void SetStateName(string stateName) => this.stateName = stateName;
        public virtual void SetClipName(string clipName) => this.animClipName = clipName;
        public virtual void SetAnimDur(float dur) => this.animAvgDur = dur;
        public virtual void SetStateSpeed(float stateSpeed) => this.stateSpeed = stateSpeed;
    }
}
