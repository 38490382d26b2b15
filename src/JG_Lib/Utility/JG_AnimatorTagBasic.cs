/*
 * Defines animator state behaviours that report string tags for the current state.
 * JG_AnimatorTagBase supplies tag queries built on GetTags, and JG_AnimatorTagBasic returns a
 * fixed list. JG_AnimatorTagAdvanced keeps only the tags whose TagToDuration window contains the
 * state's current run time, and caches the result per tick. The tick advances on every enter,
 * update and exit callback, so a cached list is reused only between two callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// Holds one tag and the time window in which it counts as active. tagToDurMode picks which of
    /// the three ranges is read, and it defaults to the percent range.
    /// </summary>
    [Serializable]
    public class TagToDuration
    {
        [Tooltip("Aviliable Tags: LockMovement,ForcedRoot,IgnoreRoot")]
        public string tag = "LockMovement";

        public MinMaxRange duration = new MinMaxRange(0, 1, 0, 1);
        public TagToDureMode tagToDurMode;
        public Vector2 secondsRange;
        public Vector2 millieSecondsRange;

        /// <summary>
        /// All bounds are inclusive. In RangeAsSeconds with secondsRange (0.2, 0.5), a run time of
        /// 0.5 s passes and 0.51 s fails. Percent mode compares fracTime with duration.rMin and
        /// rMax in the same way.
        /// </summary>
        public bool IsGoodTimeToRun(float fracTime, float currRunTimeInSeconds, float currTimeInMS)
        {
            if (tagToDurMode == TagToDureMode.RangeAsSeconds)
            {
                return currRunTimeInSeconds >= secondsRange.x && currRunTimeInSeconds <= secondsRange.y;
            }

            if (tagToDurMode == TagToDureMode.RangeAsMillieSecond)
            {
                return currTimeInMS >= millieSecondsRange.x && currTimeInMS <= millieSecondsRange.y;
            }

            return (fracTime >= duration.rMin && fracTime <= duration.rMax);
        }

        public enum TagToDureMode
        {
            RangeAsPercent,
            RangeAsSeconds,
            RangeAsMillieSecond
        }
    }

    public class JG_AnimatorTagAdvanced : JG_AnimatorTagBase
    {
        [SerializeField, Header("Advanced Tag Settings")]
        protected List<TagToDuration> tags = new List<TagToDuration>();

        /// <summary>
        /// Starts at -1 so the first IncreaseTick yields 0; values then cycle through 0 to 511.
        /// </summary>
        protected int currentTick = -1;
        protected const int maxBufferingTicks = 512;
        protected List<string> cachedTags = new List<string>();
        /// <summary>
        /// The tick at which cachedTags was last rebuilt. GetTags rebuilds whenever this differs
        /// from currentTick.
        /// </summary>
        protected int lastUsedTick;

        public override List<string> GetTags
        {
            get
            {
                if (lastUsedTick != currentTick)
                {
                    UpdateCachedTags();
                }

                return cachedTags;
            }
        }

        /// <summary>
        /// Lets one update arrive while isEntered is false with no reaction. A second such update
        /// logs a warning and pauses the editor through Debug.Break.
        /// </summary>
        private bool isFirstBrokenUpdate = true;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // The order is advance, rebuild, advance. The rebuild fills the cache on entry, and
            // the second advance makes the next GetTags recompute with fresh times.
            IncreaseTick();
            UpdateCachedTags();
            IncreaseTick();
            isFirstBrokenUpdate = true;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            if (isEntered)
            {
                UpdateCachedTags();
            }
            else
            {
                if (isFirstBrokenUpdate)
                {
                    isFirstBrokenUpdate = false;
                }
                else
                {
                    Debug.LogWarning("OK< THAT WAS NEEDED :: " + this.GetFullPathName + " :: " +
                                     animator.transform.parent.name, animator.transform.parent);
                    Debug.Break();
                }
            }

            // Advanced after the rebuild, so the first GetTags call before the next callback
            // recomputes once and later calls reuse that list.
            IncreaseTick();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            IncreaseTick();
            // Because the tick was advanced above, the next GetTags still rebuilds from the tag
            // windows instead of returning this emptied list.
            this.cachedTags.Clear();
            isFirstBrokenUpdate = true;
        }

        /// <summary>
        /// Checks the configured list regardless of timing, unlike the base version, which asks
        /// whether the tag is active now.
        /// </summary>
        public override bool IsTagDefined(string s)
        {
            return tags.Find(t => t.tag == s) != null;
        }

        /// <summary>
        /// Skips over lastUsedTick so that every advance marks the cache stale. For example,
        /// currentTick 4 with lastUsedTick 5 gives 6, and currentTick 511 wraps to 0.
        /// </summary>
        private void IncreaseTick()
        {
            currentTick = (currentTick + 1) % maxBufferingTicks;
            if (currentTick == lastUsedTick)
            {
                currentTick = (currentTick + 1) % maxBufferingTicks;
            }
        }

        /// <summary>
        /// Records the tick first, then keeps each tag whose window holds the current percent,
        /// seconds and milliseconds run times. A tag listed twice is added twice.
        /// </summary>
        protected virtual void UpdateCachedTags()
        {
            lastUsedTick = currentTick;
            this.cachedTags.Clear();
            foreach (var tag in tags)
            {
                if (tag.IsGoodTimeToRun(GetRunTimeAsPercent, GetRunTimeInSeconds, GetRunTimeInMS))
                {
                    cachedTags.Add(tag.tag);
                }
            }
        }
    }

    public abstract class JG_AnimatorTagBase : JG_AnimatorStateInfo
    {
        public abstract List<string> GetTags { get; }


        public virtual bool HasTag(string s)
        {
            return this.GetTags.Contains(s);
        }

        /// <summary>
        /// Returns true when any current tag appears among the arguments, and false when no
        /// arguments are given.
        /// </summary>
        public virtual bool HasTag(params string[] s)
        {
            var mTags = this.GetTags;
            foreach (var eachCachedTag in mTags)
            {
                if (s.Contains(eachCachedTag))
                {
                    return true;
                }
            }

            return false;
        }


        public virtual bool IsTagDefined(string s)
        {
            return this.HasTag(s);
        }

        protected override JG_AnimatorStateDataType infoType
        {
            get { return JG_AnimatorStateDataType.Tag; }
        }
    }

    public class JG_AnimatorTagBasic : JG_AnimatorTagBase
    {
        public override List<string> GetTags => tags;
        [SerializeField, Header("Animator Tag Settings"), Tooltip("Aviliable Tags: LockMovement,ForcedRoot,IgnoreRoot")]
        private List<string> tags = new List<string>();
    }
}
