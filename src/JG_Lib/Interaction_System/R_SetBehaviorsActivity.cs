/*
 * Waits one frame, then sets enabled on each listed Behaviour to setActivityTo, which defaults to
 * false.
 */
using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_SetBehaviorsActivity : Reaction
    {
        [SerializeField] private Behaviour[] behaviors = new Behaviour[] { };
        [SerializeField] private bool setActivityTo = false;
        protected R_SetBehaviorsActivity() {
            // This is set in the constructor rather than in Reset, so it applies whenever the
            // component is created.
            waitEndType = WaitEndType.None;
        }

        protected override void SpecialInit() { }
        protected override IEnumerator Activate()
        {
            yield return null;
            foreach (Behaviour behaviour in behaviors) {
                behaviour.enabled = setActivityTo;
            }
            isDone = true;
        }
    }
}
