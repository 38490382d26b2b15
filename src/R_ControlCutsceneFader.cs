/*
 * A reaction that applies a fader mode and then waits, one frame at a time, until the fader stops
 * fading before marking itself done. Without a fader it finishes at once.
 */
using JG_Lib.Interaction_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class R_ControlCutsceneFader : Reaction
{
    [SerializeField] private CutSceneFader fader = default;
    [SerializeField] private CutSceneFader.FaderMode faderMode = CutSceneFader.FaderMode.Showing;

	private void Reset()
	{
        // Adding the component defaults it to wait until isDone is set.
        waitEndType = WaitEndType.TillDone;
    }

	protected override IEnumerator Activate()
    {
        if (!fader)
        {
            isDone = true;
            yield break;
        }

        fader.SetModeTo(faderMode);

        while (fader.IsFading())
            yield return 0;

        isDone = true;
    }

    protected override void SpecialInit()
    {
        //nothing
    }
}
