/*
 * Sets a trigger or a bool parameter named animVar on the Animator of the transform held in a
 * Var_Transform, then finishes one frame later.
 */
using System.Collections;
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.Interaction_System
{


    public class R_PlayAnimOnTransform : Reaction
    {
        [SerializeField] private Var_Transform transformToPlayAnim = null;
        [SerializeField] private string animVar = "";
        [SerializeField] private AnimVarSettings settings = AnimVarSettings.Trigger;


        [Header("Bool Values")]
        [SerializeField] private bool animVarBValue = false;

        private Animator animator = null;

        enum AnimVarSettings
        {
            Trigger,
            Bool,
        };

        void Start() {
            // The Animator is looked up only once, here, so Activate relies on Start having run
            // and on the transform held at that moment.
            animator = transformToPlayAnim.Value.GetComponent<Animator>();
        }

        protected  override  IEnumerator Activate()
        {
            switch (settings)
            {
                case AnimVarSettings.Trigger:
                    animator.SetTrigger(animVar);
                    break;
                case AnimVarSettings.Bool:
                    animator.SetBool(animVar, animVarBValue);
                    break;
            }

            // One frame passes before isDone is set.
            yield return null;
            isDone = true;
        }
        protected  override void SpecialInit() { }
    }
}
