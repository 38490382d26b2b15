/*
 * Invokes successEvent or failEvent according to the evaluated conditions, then finishes at once.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Interaction_System
{
    public class R_ConditionalPlayEvent : R_ConditionalReaction
    {
        [SerializeField] private UnityEvent successEvent = null;
        [SerializeField] private UnityEvent failEvent = null;


        protected override void Reset() {
            // base.Reset sets TillDone, so it has to run first for the Time setting to stick.
            base.Reset();
            waitEndType = Reaction.WaitEndType.Time;
        }
        protected override IEnumerator ConditionalReaction(bool condsState) {
            if (condsState) {
                // An unassigned event is skipped rather than invoked.
                successEvent?.Invoke();
            } else {
                failEvent?.Invoke();
            }

            isDone = true;
            yield break;

        }
        protected override void SpecialInit() { }
    }
}
