using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_SetTimeScale : Reaction
    {
        [SerializeField] private float targetScale = 1;
        [SerializeField] private float changeDuration = .25f;

        [Header("Read Only")]
        private float counter = 0;

        private void Reset() {
            waitEndType = WaitEndType.TillDone;
        }
        protected  override IEnumerator Activate()
        {
            float startScale = Time.timeScale;
            
            // Once counter reaches 1 the scale is set to targetScale itself (the lerp can land a
            // hair beside it), so the loop ends.
            while (Time.timeScale != targetScale)
            {
                // Unscaled time keeps the ramp at real-time length as the scale nears zero: 0.25 s
                // at 60 fps takes about 15 frames.
                counter += Time.unscaledDeltaTime / changeDuration;
                Time.timeScale = counter >= 1 ? targetScale : Mathf.Lerp(startScale,targetScale,counter);
                yield return null;
            }

            isDone = true;
        }
        /// <summary>
        /// counter is reset here, not in Activate.
        /// </summary>
        protected  override void SpecialInit() {
            counter = 0;
        }
    }
}
