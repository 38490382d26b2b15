/*
 * Drives a two-state animator through a single IsIn bool. Start jumps straight to the state named
 * after startState and sets the bool to match, and later calls flip the bool.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class DualStateAnimator : MonoBehaviour
    {
        public enum State
        {
            In,
            Out
        }

        [SerializeField] private State startState = State.Out;

        private Animator animator;

        private void Start()
        {
            animator = GetComponent<Animator>();
            // The enum name is used as the state name, so the controller needs states called In
            // and Out.
            animator.Play(startState.ToString());
            SetEffectTo(startState == State.In);
        }

        public void SetEffectTo(bool toState)
        {
            if (toState)
            {
                SetEffectOn();
            }
            else
            {
                SetEffectOff();
            }
        }

        public void SetEffectOn()
        {
            animator.SetBool($"IsIn", true);
        }

        public void SetEffectOff()
        {
            animator.SetBool($"IsIn", false);
        }
    }
}
