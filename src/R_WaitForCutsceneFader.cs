/*
 * A reaction that does nothing but wait each frame until the assigned fader stops fading, then
 * marks itself done. Without a fader it finishes at once.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class R_WaitForCutsceneFader : Reaction
{
    [SerializeField] private CutSceneFader fader = default;
	private void Reset()
	{
        waitEndType = WaitEndType.TillDone;
    }

    protected override IEnumerator Activate()
    {
        if (!fader)
        {
            isDone = true;
            yield break;
        }


        while (fader.IsFading())
            yield return 0;

        isDone = true;
    }

    protected override void SpecialInit()
    {
        //nothing
    }
}
