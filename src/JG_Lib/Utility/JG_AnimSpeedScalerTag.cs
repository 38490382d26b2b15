/*
 * Pushes speed changes to the animator's JG_AnimSpeedScaler while an Animator state plays. Each
 * processor fires once the state's normalized time passes its start point: once per loop for
 * looping states and once per entry otherwise. OnStateEnter resets every processor and fetches the
 * scaler, and OnStateUpdate checks each processor every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class JG_AnimSpeedProcessor
    {
        public JG_AnimSpeedScalerData data = new JG_AnimSpeedScalerData();
        [Range(0, 1)]
        [SerializeField]
        private float startPoint = 0.2f;
        private int loopCount;

        private bool didPlayAtLeastOnce;

        private float GetPlayPoint()
        {
            // With startPoint 0.2 the first threshold is 0.2; after one trigger in a looping
            // state, loopCount 1 moves it to 1.2.
            return loopCount + startPoint;
        }

        public void OnEnter()
        {
            loopCount = 0;
            didPlayAtLeastOnce = false;
        }

        public bool CanPlay(AnimatorStateInfo stateInfo)
        {
            // In a non-looping state, the first frame past the threshold returns true and sets
            // didPlayAtLeastOnce, and later frames return false.
            if (stateInfo.normalizedTime >= GetPlayPoint())
            {
                // if its looping this means we can keep playing after its played once
                if (stateInfo.loop)
                {
                    // Raising loopCount pushes the threshold into the next loop, so the change
                    // fires again there.
                    loopCount++;
                }
                // if not looping then we should not play after we played once
                else if (!stateInfo.loop && didPlayAtLeastOnce)
                {
                    return false;
                }

                didPlayAtLeastOnce = true;
                return true;

            }
            return false;
        }
    }
    public class JG_AnimSpeedScalerTag : JG_AnimatorStateInfo
    {
        [Header("Freezer Tag")]
        [SerializeField]
        private List<JG_AnimSpeedProcessor> speedData = new List<JG_AnimSpeedProcessor>();
        private JG_AnimSpeedScaler scaler;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // The scaler is read from the animator's GameObject, and OnStateUpdate uses it without
            // a null check.
            scaler = animator.GetComponent<JG_AnimSpeedScaler>();

            foreach (var d in speedData)
            {
                d.OnEnter();
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex);

            foreach (var d in speedData)
            {
                if (d.CanPlay(stateInfo))
                {
                    // Each trigger queues the same data instance again behind any changes still
                    // pending.
                    scaler.PushChange(d.data);
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
