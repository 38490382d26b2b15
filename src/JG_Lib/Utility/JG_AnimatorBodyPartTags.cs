/*
 * Animator state behaviours that publish which body-part tags are active during the current part
 * of a state, and a scene component that carries its own body-part tags.
 * JG_AnimatorBodyPartTagBasic rebuilds its running list from its configured controls on every
 * enter, update and exit callback, based on the current run time. The extended variant also sends
 * attack, movement and tag-update messages at entry and exit through
 * JG_AnimatorEvent.CallSendEvent. Both variants append a default tag the first time GetTags is
 * read. JG_BodyPartMono answers whether it holds a given tag or any of a list of tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;


namespace JG_Lib.Utility
{
    /// <summary>
    /// Adds no members; its tag names a body part, and its inherited duration decides when that
    /// part counts as running.
    /// </summary>
    [System.Serializable]
    public class JG_BodyPartControl : TagToDuration
    {
    }
    public class JG_AnimatorBodyPartTagBasic : JG_AnimatorTagAdvanced
    {
        [HeaderAttribute("Damage Control")]
        [Tooltip("If true we will add the tag UpdateBodyParts")][SerializeField] protected bool autoAddSimpleBodyPartTag = true;
        [Tooltip("Tag in here stands for BodyPartTag")][FormerlySerializedAs("damageControls")][SerializeField] protected List<JG_BodyPartControl> bodyPartsControls = new List<JG_BodyPartControl>();
        /// <summary>
        /// Rebuilt from bodyPartsControls by ForceReDetectionOfCachedControls; it holds only the
        /// tags whose window covers the current run time and is emptied whenever the state is not
        /// entered.
        /// </summary>
        [HeaderAttribute("Read Only")][SerializeField] protected List<string> cachedBodyPartsControls = new List<string>();

        public override List<string> GetTags
        {
            get
            {
                // The default tag spans MinMaxRange(0, 1, 0, 1) and is added only if no tag of
                // that name exists; the flag is cleared either way, so later reads go straight to
                // the base list.
                if (autoAddSimpleBodyPartTag)
                {
                    if (!IsTagDefined("UpdateBodyParts"))
                    {
                        tags.Add(new TagToDuration() { tag = "UpdateBodyParts", duration = new MinMaxRange(0, 1, 0, 1) });
                    }
                    autoAddSimpleBodyPartTag = false;
                }
                return base.GetTags;
            }
        }

        public virtual List<JG_BodyPartControl> GetAllBodyPartsControls => bodyPartsControls;
        /// <summary>
        /// Returns the live cached list, not a copy, so callers see it change on the next state
        /// callback.
        /// </summary>
        public virtual List<string> GetRunningBodyParts => cachedBodyPartsControls;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Base entry runs first so the entered state and run time are set before the running
            // parts are computed for this frame.
            base.OnStateEnter(animator, stateInfo, layerIndex);
            ForceReDetectionOfCachedControls();
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            ForceReDetectionOfCachedControls();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            // Runs after the base exit, so if that leaves isEntered false the cache ends up empty.
            ForceReDetectionOfCachedControls();
        }

        protected virtual void CallSendUnityEvent(string ev, Animator animator)
        {
            // Sends no payload and uses RequireReceiver, so Unity reports an error when nothing on
            // the target handles the message.
            JG_AnimatorEvent.CallSendEvent(animator, GetFullPathName, ev, SendMessageOptions.RequireReceiver, null);
        }

        protected virtual void ForceReDetectionOfCachedControls()
        {
            // Outside the state the cache is only emptied, without checking any control.
            if (!isEntered)
            {
                cachedBodyPartsControls.Clear();
                return;
            }
            cachedBodyPartsControls.Clear();
            foreach (var dc in bodyPartsControls)
            {
                // Each control judges the current run time in percent, seconds and milliseconds;
                // at 30% of a 2 s clip it receives 0.3, 0.6 and 600.
                if (dc.IsGoodTimeToRun(GetRunTimeAsPercent, GetRunTimeInSeconds, GetRunTimeInMS))
                {
                    cachedBodyPartsControls.Add(dc.tag);
                }
            }
        }
    }
    public class JG_AnimatorBodyPartTagExtended : JG_AnimatorBodyPartTagBasic
    {
        [HeaderAttribute("Extended Settings")]
        [Tooltip("if we want to return a custom tag name for this tag, instead of the animator state name, then we plug it here useful for attacks that has more than one animator state, so we keep returning same name")][SerializeField] protected string customTagName = "";
        [Tooltip("If true we will add the tag DefaultAttack")][SerializeField] protected bool autoAddDefAttackTag = true;
        /// <summary>
        /// b1 gates the message sent on state entry and b2 the one sent on exit; the same split
        /// holds for the other DoubleBool fields.
        /// </summary>
        [Tooltip("when true, we will call A_OnAttackStrted and A_OnAttackEnded, probably should never be disdabled")][SerializeField] protected DoubleBool callAttackEnterExitEvents = new DoubleBool(true, true);
        /// <summary>
        /// Appended after this behaviour and its tag list in the A_OnAttackStarted payload; null
        /// entries are kept.
        /// </summary>
        [SerializeField] protected List<UnityEngine.Object> attackEnteredExtraData = new List<UnityEngine.Object>();
        [Tooltip("if we are in an attack that uses multiple animator states, and we want to update  the currAnimatorTag we can simply set this to true")][SerializeField] protected DoubleBool callUpdateAnimTagEnterExitEvents = new DoubleBool(false, false);
        [Tooltip("when true, we will call A_OnMovingAnimStarted and A_OnMovingAnimFinished, disable if the animation is not one where character moves")][SerializeField] protected DoubleBool callMoveEnterExitEvents = new DoubleBool(true, true);

        public override string GetStateName => string.IsNullOrEmpty(customTagName) ? base.GetStateName : customTagName;
        public override List<string> GetTags
        {
            get
            {
                // Runs before the base getter, so on a first read DefaultAttack and then
                // UpdateBodyParts are added when both switches are on.
                if (autoAddDefAttackTag)
                {
                    if (!IsTagDefined("DefaultAttack"))
                    {
                        tags.Add(new TagToDuration() { tag = "DefaultAttack", duration = new MinMaxRange(0, 1, 0, 1) });
                    }
                    autoAddDefAttackTag = false;
                }
                return base.GetTags;
            }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Base entry runs first so the running body parts are already computed when the
            // messages go out; attack start, movement start and tag update are sent in that order.
            base.OnStateEnter(animator, stateInfo, layerIndex);
            if (callAttackEnterExitEvents.b1)
            {
                SendDataFilledEvent("A_OnAttackStarted", animator, attackEnteredExtraData);
            }
            if (callMoveEnterExitEvents.b1)
            {
                CallSendUnityEvent("A_OnMovingAnimStarted", animator);
            }
            if (callUpdateAnimTagEnterExitEvents.b1)
            {
                SendDataFilledEvent("A_OnUpdateCurrAnimatorTag", animator, null);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Emptied before any exit message, so receivers of A_OnAttackEnded see no running body
            // parts.
            cachedBodyPartsControls.Clear();
            if (callUpdateAnimTagEnterExitEvents.b2)
            {
                SendDataFilledEvent("A_OnUpdateCurrAnimatorTag", animator, null);
            }
            if (callAttackEnterExitEvents.b2)
            {
                SendDataFilledEvent("A_OnAttackEnded", animator, null);
            }
            if (callMoveEnterExitEvents.b2)
            {
                CallSendUnityEvent("A_OnMovingAnimFinished", animator);
            }
            // Base exit comes after the messages, then A_ForceUpdateBodyParts is sent with
            // DontRequireReceiver, so no error is reported when nothing handles it.
            base.OnStateExit(animator, stateInfo, layerIndex);
            JG_AnimatorEvent.CallSendEvent(animator, GetFullPathName, "A_ForceUpdateBodyParts", SendMessageOptions.DontRequireReceiver, null);
        }

        void SendDataFilledEvent(string ev, Animator animator, List<UnityEngine.Object> extraData)
        {
            // Unlike CallSendUnityEvent this always carries a payload built by GetExtraAttackData.
            JG_AnimatorEvent.CallSendEvent(animator, GetFullPathName, ev, SendMessageOptions.RequireReceiver, GetExtraAttackData(extraData));
        }
        public List<object> GetAttackEnteredExtraData()
        {
            return GetExtraAttackData(attackEnteredExtraData);
        }
        /// <summary>
        /// The payload layout is fixed: index 0 is this behaviour, index 1 the list from GetTags
        /// (whose first read adds the default tags), then each extra item in order, nulls included;
        /// a null list yields just the two entries.
        /// </summary>
        public List<object> GetExtraAttackData(List<UnityEngine.Object> extraData)
        {
            var returnData = new List<object>();
            returnData.Add(this);
            returnData.Add(GetTags);
            if (extraData != null)
            {
                foreach (var item in extraData)
                {
                    returnData.Add(item);
                }
            }
            return returnData;
        }
    }


    public class JG_BodyPartMono : MonoBehaviour
    {
        /// <summary>
        /// Not serialized, so it stays null until Initialize runs.
        /// </summary>
        [NonSerialized] public GameObject owner;
        public List<string> bodyPartsTags = new List<string>();

        /// <summary>
        /// Also hides the object; it stays inactive until SetActivity(true) is called.
        /// </summary>
        public void Initialize(GameObject owner)
        {
            this.owner = owner;
            gameObject.SetActive(false);
        }

        public event Action<bool> onColliderActivityUpdated;
        /// <summary>
        /// Only raises onColliderActivityUpdated; colliders change only if a subscriber acts on it,
        /// and with no subscriber the call does nothing.
        /// </summary>
        public void SetColliderActivity(bool activity)
        {
            onColliderActivityUpdated?.Invoke(activity);
        }

        public void SetActivity(bool newActivity)
        {
            gameObject.SetActive(newActivity);
        }
        public bool HasBodyPartTag(string partToFind)
        {
            return bodyPartsTags.Contains(partToFind);
        }

        /// <summary>
        /// True when at least one tag is shared; an empty argument gives false, and a null one
        /// makes Intersect throw ArgumentNullException.
        /// </summary>
        public bool HasBodyPartTag(List<string> bodyPartsToFind)
        {
            return bodyPartsTags.Intersect(bodyPartsToFind).Any();
        }

        /// <summary>
        /// Replaces the whole tag list with a single entry equal to this object's name.
        /// </summary>
        [ContextMenu("SetTagStoObjName")]
        public void SetTagsToObjName()
        {
            bodyPartsTags = new List<string>() { name };
        }
    }
}
