/*
 * Moves to another level as a reaction step. Activate can first fade with the assigned fader and
 * waits until it stops fading. It then asks LevelsManagerAdv to load the load point and polls its
 * isMovingBetweenLevels flag each frame before setting isDone.
 */
using JG_Lib.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JG_Lib.Interaction_System
{
    public class R_GoToLevelAdv : Reaction
    {
        [GameLoadPoint][SerializeField] GameLoadPointDef loadPoint = new GameLoadPointDef();

        [SerializeField] bool fadeBeforeTransition = true;
        [SerializeField] float fadeDur = 0.65f;
        [SerializeField] CutSceneFader fader;

        private void Reset()
        {
            waitEndType = WaitEndType.TillDone;
        }

        protected override IEnumerator Activate()
        {
            // The fade is skipped when it is disabled or no fader is assigned, and the load then
            // starts in the same frame.
            if (fadeBeforeTransition && fader)
            {
                fader.FadeIn(fadeDur);
                while (fader.IsFading())
                {
                    yield return null;
                }
            }

            // This check comes after the fade, so without a manager the screen may already be
            // faded when the reaction ends.
            if (!LevelsManagerAdv.instance)
            {
                Debug.LogWarning("Requires LevelsManager to function " + name, gameObject);
                isDone = true;
                yield break;
            }

            LevelsManagerAdv.instance.LoadLevelSingle(loadPoint);

            while (LevelsManagerAdv.instance.isMovingBetweenLevels)
            {
                yield return null;
            }
            isDone = true;
        }

        protected override void SpecialInit()
        {
        }
    }
}
