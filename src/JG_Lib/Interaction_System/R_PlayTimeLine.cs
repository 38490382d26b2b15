/*
 * Plays or stops a PlayableDirector as a reaction. Play binds each output whose stream name
 * contains player to the Animator of the Player-tagged object, applies wrapMode and starts the
 * director. When the wait type includes TillDone, it then polls until the director stops playing.
 * A skip sets every root playable to speedWhenSkipping.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using Debug = UnityEngine.Debug;

namespace JG_Lib.Interaction_System
{
    public class R_PlayTimeLine : Reaction
    {
        [SerializeField] private PlayableDirector timeLine = null;
        [SerializeField] private DirectorWrapMode wrapMode = DirectorWrapMode.None;
        [SerializeField] private Command command = Command.Play;
        [Header("Skip Settings")]
        [SerializeField] private float speedWhenSkipping = 4f;
        public enum Command {Stop,Play }

        private void Reset() {
            waitEndType = WaitEndType.TillDone;
        }

        protected override void OnSkipInMiddleOfReaction() {
            if (!IsRunning) {

                // When IsRunning is false, the graph is rebuilt before its root playables get the
                // new speed.
                timeLine.RebuildGraph();
            }
            SetTimelineSpeed(speedWhenSkipping);
        }

        protected  override IEnumerator Activate(){
            if (timeLine == null)
            {
                Debug.LogWarning("No timeline is supplied in reaction " + name, gameObject);
                isDone = true;
                yield break;
            }

            if (command == Command.Stop) {
                timeLine.Stop();
                isDone = true;
                yield break;
            }

            AutoFillPlayer();
            timeLine.extrapolationMode = wrapMode;
            timeLine.Play();
            // Without TillDone the coroutine ends here and isDone is left unset.
            if (!EndWaitTypeIncludesTillDone()) {
                yield break;
            }

            yield return null;
            while (timeLine.state == PlayState.Playing) {
                yield return null;
               
            }

            isDone = true;
        }

        protected override void SpecialInit() {

            if (wrapMode == DirectorWrapMode.Hold) {
                EndWaitTypeIncludesTillDone();
            }
        }

        private void SetTimelineSpeed(float s) {
            int r = timeLine.playableGraph.GetRootPlayableCount();
            // Every root playable of the graph gets the same speed; during a skip that is 4 by
            // default.
            for (int i = 0; i < r; i++) {
                timeLine.playableGraph.GetRootPlayable(i).SetSpeed(s);
            }
        }

        public void AutoFillPlayer() {
            foreach (PlayableBinding output in timeLine.playableAsset.outputs) {
                // Matching ignores case: a stream named PlayerAnim becomes playeranim and matches.
                if (output.streamName.ToLower().Contains("player")) {
                    GameObject playerRoot = GameObject.FindGameObjectWithTag("Player");
                    if (!playerRoot) {
                        // With no Player-tagged object the loop stops, leaving any later outputs
                        // unbound.
                        return;
                    }

                    // Each matching output gets the first Animator found in the player's
                    // hierarchy.
                    Animator animator = playerRoot.GetComponentInChildren<Animator>();
                    timeLine.SetGenericBinding(output.sourceObject, animator);
                }
            }
        }
    }
}
