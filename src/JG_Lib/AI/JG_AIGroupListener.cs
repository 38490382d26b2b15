using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.AI
{
    /// <summary>
    /// Attack_State is an example of how this would be used, focusing on knowing if the unit is listening to the group AI or not, in case of a boss for example
    /// it doesnt have to be affected by the group AI, and this component serves that purpose.
    /// </summary>
    public class JG_AIGroupListener : MonoBehaviour
    {
        /// <summary>
        /// Shown for inspection only; only UpdateIsGroupControlled and ResetAllowBehaviors change
        /// it.
        /// </summary>
        [HeaderAttribute("Read Only")]
        [SerializeField] private bool isGroupControlled = false;

        /// <summary>
        /// Defaults to ALL, so a unit without group control allows every behaviour.
        /// </summary>
        [SerializeField] List<GroupBehaviorType> allowedBehaviors = new() { GroupBehaviorType.ALL };
        [SerializeField] List<string> allowedStates = new();
        [SerializeField] private bool listensToGroup = true;
        [SerializeField] private List<GroupBehaviorType> behaviorsToFinishQuickly = new();
        private List<GroupBehaviorType> oriAllowed = new();
        private List<string> oriAllowedStates = new();

        public bool ListensToGroup => listensToGroup;
        private bool hasAll => allowedBehaviors.Contains(GroupBehaviorType.ALL);
        private bool hasNone => allowedBehaviors.Contains(GroupBehaviorType.None);
        public List<GroupBehaviorType> BehaviorsToFinishQuickly => behaviorsToFinishQuickly;
        public List<GroupBehaviorType> AllowedBehaviors => allowedBehaviors;
        public bool IsGroupControlled => isGroupControlled;

        /// <summary>
        /// Snapshots the Inspector values so that ResetAllowBehaviors can restore them after group
        /// control ends.
        /// </summary>
        private void Awake()
        {
            oriAllowed = allowedBehaviors.DuplicateList();
            oriAllowedStates = allowedStates.DuplicateList();
        }
        /// <summary>
        /// check if this gameobject allow the behavior?
        /// </summary>
        /// <param name="s"></param>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public bool IsBehaviorAllowed(GroupBehaviorType s, string stateName)
        {
            // Order of checks: an ALL request always passes, a named allowed state overrides None,
            // then None blocks before ALL or an exact match can allow.
            if (s == GroupBehaviorType.ALL) {
                return true;
            }
            if (!string.IsNullOrEmpty(stateName) && allowedStates.Contains(stateName)) {
                return true;
            }
            if (hasNone) {
                return false;
            }
            if (hasAll) {
                return true;
            }
            if (allowedBehaviors.Contains(s)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ignored on units that do not listen to the group, so bosses and similar units keep their
        /// own settings.
        /// </summary>
        public void SetAllowedBehaviors(params GroupBehaviorType[] s)
        {
            if (!ListensToGroup) {
                return;
            }
            allowedBehaviors = s.ToList();
            CheckForBehaviorsCorrectness();
        }

        /// <summary>
        /// mainly used with the time line. NOTE it is on the caller to keep track of the states that hold this
        /// </summary>
        /// <param name="s"></param>
        public void SetAllowedStates(params string[] s)
        {
            if (!ListensToGroup) {
                return;
            }
            allowedStates = s.ToList();
        }

        public void UpdateIsGroupControlled(bool isGroupControlled)
        {
            if (!ListensToGroup) {
                return;
            }
            this.isGroupControlled = isGroupControlled;
        }

        /// <summary>
        /// ALL and None together are contradictory; None is dropped, so ALL wins.
        /// </summary>
        private void CheckForBehaviorsCorrectness()
        {
            if(hasNone && hasAll) {
                Debug.LogWarning(name + "::JG_AIGroupListener :: has the All and None behaviors at same time, this is impossible, reverting back to ALL", gameObject);
                allowedBehaviors.Remove(GroupBehaviorType.None);
            }
        }

        /// <summary>
        /// Also clears the group-controlled flag; unlike the setters it runs even when the unit
        /// does not listen to the group.
        /// </summary>
        public void ResetAllowBehaviors()
        {
            isGroupControlled = false;
            allowedBehaviors = oriAllowed.DuplicateList();
            allowedStates = oriAllowedStates.DuplicateList();
        }

        public void SetBehaviorsToFinishQuickly(GroupBehaviorType[] goingBack)
        {
            behaviorsToFinishQuickly = goingBack.ToList();
        }

    }
}
