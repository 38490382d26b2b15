/*
 * Timed animator-state behaviour that, when the base timer fires, either sets or resets the named
 * animator trigger depending on trigAcrtion.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class AnimTrigTimedControl : AnimVarTimedControl
    {
        public enum TrigAcrtion
        {
            Trigger, ResetTrigger
        }

        [SerializeField] string triggerName = "MoveActionForward";
        [SerializeField] TrigAcrtion trigAcrtion;

        protected override void ApplyVarChange(Animator animator)
        {
            if (trigAcrtion == TrigAcrtion.Trigger)
            {
                animator.SetTrigger(triggerName);
            }
            else if (trigAcrtion == TrigAcrtion.ResetTrigger)
            {
                animator.ResetTrigger(triggerName);
            }
            else
            {
                // Reached only if trigAcrtion holds a value outside the two enum members, such as
                // one cast from an integer.
                Debug.LogWarning("Undefined state in AnimTrigTimedControl Investigate " + trigAcrtion);
            }
        }
    }
}
