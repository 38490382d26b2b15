/*
 * Reaction that immediately reloads the active scene by name, marking itself done first, with no
 * fading or saving.
 */
using System.Collections;
using System.Collections.Generic;
using JG_Lib.Interaction_System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class R_ReloadScene : Reaction
{
    [TextArea(3, 9)]
    [SerializeField]
    string hint = "this forcefully reloads the current scene, no fading,no saving nothing, just brute force reload";
    protected override IEnumerator Activate()
    {
        isDone = true;
        // Single-mode load, so every other loaded scene is unloaded too.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        yield break;
    }
    protected override void SpecialInit()
    {
        //only to declare this function is overriden
    }
}
