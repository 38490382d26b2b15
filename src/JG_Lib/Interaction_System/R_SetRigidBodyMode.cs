/*
 * Sets isKinematic on each listed Rigidbody to one shared value and finishes in the same frame it
 * starts.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace JG_Lib.Interaction_System
{    

    public class R_SetRigidBodyMode : Reaction
    {
        [SerializeField] private List<Rigidbody> bodies = new List<Rigidbody>();
        [SerializeField] private bool isKinematic = false;
        protected  override IEnumerator Activate()
        {
           foreach (Rigidbody body in bodies) {
                // True hands the body over to scripted movement; false returns it to the physics
                // simulation.
                body.isKinematic = isKinematic;
           }

           isDone = true;
           yield break;
        }
        protected  override void SpecialInit() { }

    }
}  
