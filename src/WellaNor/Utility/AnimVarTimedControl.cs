/*
 * Counts time spent in an animator state and calls ApplyVarChange once it reaches timeToActivate;
 * with continiously set the timer restarts each time, otherwise the call repeats on every later
 * update until the state is entered again.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public abstract class AnimVarTimedControl : StateMachineBehaviour
    {
        [SerializeField] float timeToActivate = 3;
        [SerializeField] bool continiously = false;

        private float counter = 0;

        protected abstract void ApplyVarChange(Animator animator);

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            counter = 0; //? fix a bug when state are disabled
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);
            // Progress as a fraction: with timeToActivate 3 it reaches 1 after three seconds.
            counter += Time.deltaTime / timeToActivate;

            if (counter >= 1)
            {
                ApplyVarChange(animator);
                if (continiously)
                    counter = 0;
            }
        }
    }
}
