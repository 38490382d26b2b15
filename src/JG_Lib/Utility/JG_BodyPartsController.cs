/*
 * Switches body-part objects on and off to follow the animator. Awake indexes every child
 * JG_BodyPartMono by its tags. Each Update reads the animator tags to decide whether body parts
 * should follow the running states. If so, it gathers the body-part tag names reported by running
 * JG_AnimatorBodyPartTagBasic behaviours, maps them to parts, and toggles only the parts that
 * changed since the last pass. lastRunningBodyParts carries that state between frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_BodyPartsController : MonoBehaviour
    {
        [SerializeField] protected List<JG_BodyPartMono> allBodyParts = new List<JG_BodyPartMono>();
        [SerializeField] protected List<JG_BodyPartMono> lastRunningBodyParts = new List<JG_BodyPartMono>();
        [SerializeField] protected Animator animator;
        /// <summary>
        /// Recomputed in every Update, so setting it in the inspector has no lasting effect.
        /// </summary>
        [SerializeField, Header("Read Only")] protected bool updateBodyParts;
        private Dictionary<string, List<JG_BodyPartMono>> allBodyPartsTable = new Dictionary<string, List<JG_BodyPartMono>>();

        protected List<JG_AnimatorBodyPartTagBasic> bodyPartTags;
        protected JG_AnimatorStateInfoCollector collector;

        public List<JG_BodyPartMono> GetRunningBodyParts => lastRunningBodyParts;

        protected virtual void Reset()
        {
            animator = GetComponentInChildren<Animator>();
        }

        protected virtual void Awake()
        {
            // Includes inactive children so that parts which start disabled can be switched on
            // later.
            allBodyParts = GetComponentsInChildren<JG_BodyPartMono>(true).ToList();
            foreach (var eachBodyPart in allBodyParts)
            {
                eachBodyPart.Initialize(this.gameObject);
                foreach (var eachTag in eachBodyPart.bodyPartsTags)
                {
                    // Builds a tag-to-parts list for each tag. A part that lists the same tag
                    // twice appears twice in that tag's list.
                    if (allBodyPartsTable.ContainsKey(eachTag))
                    {
                        allBodyPartsTable[eachTag].Add(eachBodyPart);
                    }
                    else
                    {
                        allBodyPartsTable[eachTag] = new List<JG_BodyPartMono>() { eachBodyPart };
                    }
                }
            }
        }

        protected virtual void OnEnable()
        {
            // Falls back to the first Animator found below this object when none is set or the
            // assigned one is in an inactive hierarchy.
            if (!animator || !animator.gameObject.activeInHierarchy)
            {
                animator = GetComponentInChildren<Animator>();
            }

            bodyPartTags = animator.GetAnimatorStatesInfos<JG_AnimatorBodyPartTagBasic>(ref collector,
                JG_AnimatorStateDataType.Tag);
        }

        protected virtual void OnDisable()
        {
            bodyPartTags = null;
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
            // True when the animator reports any of the three tag names as active through the
            // shared collector.
            updateBodyParts = animator.IsAnimatorTagActive(ref collector, "DefaultAttack", "SpecialAttack", "UpdateBodyParts");
            UpdateBodyPartsActivity();
        }

        public List<JG_BodyPartMono> GetBodyParts(List<string> ofTags)
        {
            var rBodyParts = new List<JG_BodyPartMono>();
            foreach (var eachTag in ofTags)
            {
                if (allBodyPartsTable.ContainsKey(eachTag))
                {
                    rBodyParts.AddList(allBodyPartsTable[eachTag]);
                }
                else
                {
                    // Tags missing from the Awake table fall back to a scan that asks each part
                    // HasBodyPartTag.
                    var eachBodyParts = allBodyParts.FindAll(b => b.HasBodyPartTag(eachTag));
                    rBodyParts.AddList(eachBodyParts);
                }
            }

            // The result can hold a part more than once when the part matches several tags.
            return rBodyParts;
        }

        private List<JG_BodyPartMono> GetNewRunningBodyParts()
        {
            var plainRunningTags = new List<string>();
            // Also overwrites the bodyPartTags field with the running behaviours.
            bodyPartTags = animator.GetRunningAnimatorStateInfoAll<JG_AnimatorBodyPartTagBasic>(ref collector);
            foreach (var eachRunningTag in bodyPartTags)
            {
                foreach (var eachStateBodyPartTag in eachRunningTag.GetRunningBodyParts)
                {
                    // Duplicates across states are dropped here, so each tag is looked up only
                    // once.
                    if (!plainRunningTags.Contains(eachStateBodyPartTag))
                    {
                        plainRunningTags.Add(eachStateBodyPartTag);
                    }
                }
            }

            return GetBodyParts(plainRunningTags);
        }

        private void UpdateBodyPartsActivity()
        {
            if (updateBodyParts)
            {
                var newRunningBodyParts = GetNewRunningBodyParts();

                // Except yields distinct items, so a part listed twice is still toggled once, and
                // parts in both lists are left untouched. For example, last {A,B} and new {B,C}
                // enable C and disable A.
                var bodyPartsToEnable = newRunningBodyParts.Except(lastRunningBodyParts).ToList();
                var bodyPartsToDisable = lastRunningBodyParts.Except(newRunningBodyParts).ToList();

                lastRunningBodyParts = newRunningBodyParts;

                foreach (var eachBodyPart in bodyPartsToEnable)
                {
                    eachBodyPart.SetActivity(true);
                }

                foreach (var eachBodyPart in bodyPartsToDisable)
                {
                    eachBodyPart.SetActivity(false);
                }
            }
            else
            {
                // Clears only once: after the list is emptied, later frames without the tag do
                // nothing.
                if (!updateBodyParts && lastRunningBodyParts.Count > 0)
                {
                    foreach (var eachBodyPart in lastRunningBodyParts)
                    {
                        eachBodyPart.SetActivity(false);
                    }

                    lastRunningBodyParts.Clear();
                }
            }
        }

        /// <summary>
        /// Runs one update pass at once. The next Update overwrites the flag from the animator
        /// tags.
        /// </summary>
        protected virtual void A_ForceUpdateBodyParts()
        {
            updateBodyParts = true;
            UpdateBodyPartsActivity();
        }
    }
}
