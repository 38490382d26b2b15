/*
 * Marks the character as strafing through the animator's IsStrafing flag, and clears that flag
 * when cancelled.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public class Strafer : MonoBehaviour, ICharAction
    {
        public string GetName => "Strafer" + name;
        private ActionsScheduler actionsScheduler;
        private Vector3 strafePoint;
        private Animator animator;
        private void Awake()
        {
            actionsScheduler = GetComponent<ActionsScheduler>();
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Registers with the scheduler before setting the flag; StrafeAround alone skips that
        /// step.
        /// </summary>
        public void StartStrafeAction(Vector3 strafePoint)
        {
            actionsScheduler.StartAction(this);
            StrafeAround(strafePoint);
        }

        public void StrafeAround(Vector3 point)
        {
            strafePoint = point;
            animator.SetBool("IsStrafing", true);
        }
        public void Cancel()
        {
            animator.SetBool("IsStrafing", false);
        }
    }
}
