/*
 * Plays, stops or leaves alone every ParticleSystem found under the head transform, then finishes
 * in the same frame. Reset defaults it to Play with a 0.75 second timed wait.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System {

    public class R_ParticleHeadControl : Reaction
    {
        [SerializeField] private ParticleControlMode particleControlMode;
        [SerializeField] private Transform head = null;

        enum ParticleControlMode
        {
            None,
            Play,
            Stop,
        };


        private void Reset() {
            reactionDuration = .75f;
            waitEndType = WaitEndType.Time;
            particleControlMode = ParticleControlMode.Play;
        }
        protected override IEnumerator Activate(){
            // GetComponentsInChildren includes a system on head itself as well as the nested ones.
            foreach (ParticleSystem childParticle in head.GetComponentsInChildren<ParticleSystem>())
            {
                switch (particleControlMode)
                {
                    case ParticleControlMode.None:
                        continue;
                    case ParticleControlMode.Play:
                        // Passing true also affects each system's children, which already appear
                        // in this list on their own.
                        childParticle.Play(true);
                        continue;
                    case ParticleControlMode.Stop:
                        childParticle.Stop(true);
                        continue;
                }

                // Each named mode continues the loop, so this line is reached only for a value
                // outside the three listed.
                Debug.LogWarning("Not Implemented ParticleControlMode");
            }

            isDone = true;
            yield break;
        }
        protected  override void SpecialInit() { }
    }
}
