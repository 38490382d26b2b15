/*
 * Reaction that optionally runs the fader, then loads a scene by name or reloads the active one,
 * bypassing the levels manager and saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JG_Lib.Interaction_System;
using UnityEngine;
using UnityEngine.SceneManagement;
public class R_GoToScene : Reaction
{
    [TextArea(3, 9)]
    [SerializeField]
    string hint = "this forcefully changes scene and fades, it does not contact LevelsManager, or interact with saving/loading use this for non game levels, or some one off scene transitions";
    [SerializeField]
    bool fadeBeforeTransition = true;
    [SerializeField]
    float fadeDur = 0.65f;

    [Scene]
    [SerializeField]
    SceneDef newScene = new SceneDef();
    [SerializeField]
    CutSceneFader fader;
    public bool reloadScene = false;

    void Reset()
    {
        waitEndType = WaitEndType.TillDone;
    }
    protected override IEnumerator Activate()
    {
        // SceneDef converts to its scene name here; an empty name is accepted only when reloading.
        if (String.IsNullOrEmpty(newScene) && !reloadScene)
        {
            Debug.LogWarning("Can't go to new scene with no name,. please set the name", gameObject);
            isDone = true;
            yield break;
        }
        if (fadeBeforeTransition && fader)
        {
            fader.FadeIn(fadeDur);
            // Polls once per frame until the fader finishes; without an assigned fader, the load
            // happens at once.
            while (fader.IsFading())
            {
                yield return 0;
            }
        }
        // Marked done before the load call, which is the last thing this coroutine does.
        isDone = true;
        if (reloadScene)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else
        {
            // Loads in single mode by name through the SceneDef string conversion.
            SceneManager.LoadScene(newScene);
        }
        yield break;
    }
    protected override void SpecialInit()
    {
        //only to declare this function is overriden
    }
}
