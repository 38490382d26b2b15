/*
 * Fades a CanvasGroup's alpha toward 0 or 1 with one coroutine whose handle is kept in fadeCoro,
 * and tracks progress in currState. Instant calls stop that coroutine, set alpha directly and jump
 * to Hidden or Shown. Animated calls go through FadeTo, which runs the completion callback and
 * then clears fadeCoro. IsFading only checks that handle, so callers that poll it wait until
 * FadeTo finishes.
 */
using JG_Lib;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutSceneFaderAlpha : CutSceneFader
{
    #region Members
    /// <summary>
    /// Reset fills this from the same GameObject when the component is added or reset in the
    /// editor.
    /// </summary>
    [SerializeField] private CanvasGroup canvasGroup = default;
    [SerializeField] private float fadeDur = 0.2f;
    private Coroutine fadeCoro = null;

    #endregion


    #region MonoBehaviour_Methods
    void Reset()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    #endregion MonoBehaviour_Methods

	#region CutSceneFaderMethods

	public override void FadeOut(bool isInst = false)
    {
        if (isInst)
        {
            // The running fade is stopped first so it can't keep moving alpha after the instant
            // value is set.
            this.KillCoro(ref fadeCoro);
            canvasGroup.alpha = 0f;

            currState = FaderMode.Hidden;
            return;
        }

        currState = FaderMode.Hiding;
        // fadeCoro is passed by ref so the helper can store the new coroutine handle in it.
        this.BeginCoro(ref fadeCoro, FadeTo(0f, fadeDur, 
            () => 
            {
                currState = FaderMode.Hidden;
            }));
    }
    public override void FadeIn(bool isInst = false)
    {
        if (isInst)
        {
            this.KillCoro(ref fadeCoro);
            canvasGroup.alpha = 1f;
            currState = FaderMode.Shown;
            return;
        }

        currState = FaderMode.Showing;
        this.BeginCoro(ref fadeCoro, FadeTo(1f, fadeDur,
            () =>
            {
                currState = FaderMode.Shown;
            }));
    }

	/// <summary>
	/// Unlike FadeOut(bool), this leaves currState unchanged until the fade completes, then sets
	/// Hidden.
	/// </summary>
	public override void FadeOut(float dur)
	{
        this.BeginCoro(ref fadeCoro, FadeTo(0f, dur,
            () =>
            {
                currState = FaderMode.Hidden;
            }));
    }

	public override void FadeIn(float dur)
	{
		this.BeginCoro(ref fadeCoro, FadeTo(1f, dur,
			() =>
            {
                currState = FaderMode.Shown;
            }));
	}
    public override bool IsFading()
    {
        return fadeCoro != null;
    }
    #endregion CutSceneFaderMethods

    #region CoroutineMethods

    /// <summary>
    /// Speed is fixed from the starting gap, for example from alpha 0.3 to 1 over 0.2 s: diff 0.7,
    /// vel 3.5 per second, dir +1.
    /// </summary>
    private IEnumerator FadeTo(float val, float dur, System.Action onCompleted)
    {
        float initAlpha = canvasGroup.alpha;
        float diff = Mathf.Abs(initAlpha - val);
        float vel = diff / dur;
		int dir = (int)Mathf.Sign(val- initAlpha);

        // When alpha already matches the target, one frame still passes before completion is
        // reported.
        if (Mathf.Approximately(canvasGroup.alpha, val))
        {
            yield return null;
        }
        while (!Mathf.Approximately(canvasGroup.alpha, val))
        {
            yield return 0;
            canvasGroup.alpha += Time.deltaTime * vel * dir;
        }

        onCompleted?.Invoke();
        // Clearing the handle is what makes IsFading return false for waiting reactions.
        fadeCoro = null;

    }

    #endregion CoroutineMethods

}
