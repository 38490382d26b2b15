/*
 * Applies one particle mode, either Play, Stop or None, to each system in a fixed list and
 * finishes in the same frame. Reset gives it a 0.75 second timed wait and the Play mode.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System {

    public class R_ParticlesGroupControl : Reaction
    {
        [SerializeField] private ParticleSystem[] systems = new ParticleSystem[] { };
        [SerializeField] private ParticleControlMode particleControlMode;
        /// <summary>
        /// Passed as the withChildren argument, so true also plays or stops the systems nested
        /// under each listed one.
        /// </summary>
        [SerializeField] private bool appliesForChildren = true;

        enum ParticleControlMode {
            None,
            Play,
            Stop,
        };


        private void Reset() {
            reactionDuration = .75f;
            waitEndType = WaitEndType.Time;
            particleControlMode = ParticleControlMode.Play;
        }
        protected  override IEnumerator Activate(){
            foreach (ParticleSystem partSystem in systems) {
                switch (particleControlMode) {
                    case ParticleControlMode.None:
                        continue;
                    case ParticleControlMode.Play:
                        partSystem.Play(appliesForChildren);
                        continue;
                    case ParticleControlMode.Stop:
                        partSystem.Stop(appliesForChildren);
                        continue;
                }

                // Reached only for a mode outside the three named ones, since each named case
                // continues the loop.
                Debug.LogWarning("Not Implemented ParticleControlMode");
            }

            isDone = true;
            yield break;
        }
        protected override void SpecialInit() { }
    }
}
