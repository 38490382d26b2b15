using UnityEngine;

/// <summary>
/// Base for overlays that fade between shown and hidden, tracked by the FaderMode state.
/// </summary>
public abstract class CutSceneFader : MonoBehaviour
{
    //this is for starting position, ie before any adjstments
    public enum FaderMode
    {
        None,
        Hidden,
        Hiding,
        Showing,
        Shown,
    }
    /// <summary>
    /// Indicates what the fader will start with
    /// </summary>
    public FaderMode startMode;

    [Header("Read Only")]
    [SerializeField] protected FaderMode currState;
    #region Properity
    public bool IsHiding => currState == FaderMode.Hiding;
    public bool IsHidden => currState == FaderMode.Hidden;
    #endregion Properity

    protected virtual void Start()
    {
        SetModeTo(startMode);
    }

    public virtual void SetModeTo(FaderMode faderMode)
    {
        switch (faderMode)
        {
            // Hiding and Showing first snap to the opposite end and then animate, so the fade
            // always covers the full range.
            case FaderMode.Hidden:
                FadeOut(true);
                break;
            case FaderMode.Hiding:
                FadeIn(true);
                FadeOut(false);
                break;
            case FaderMode.Showing:
                FadeOut(true);
                FadeIn(false);
                break;
            case FaderMode.Shown:
                FadeIn(true);
                break;
            case FaderMode.None:
                break;
            default:
                // Logs startMode rather than the mode passed in, so the message can name a
                // different mode than the one that failed.
                Debug.LogWarning("Undefiened state, investigate ? " + name +" : "+ startMode.ToString() , this.gameObject);
                break;
        }
    }
    /// <summary>
    /// Hide the fader
    /// </summary>
    /// <param name="isInst">wether it should be instant or animated </param>
    public abstract void FadeOut(bool isInst = false);

    /// <summary>
    /// Reveal the fader
    /// </summary>
    /// <param name="isInst">wether it should be instant or animated </param>
    public abstract void FadeIn(bool isInst = false);


    public abstract void FadeOut(float dur);
    public abstract void FadeIn(float dur);

    /// <summary>
    /// Subclasses report true while a fade animation is running; the reactions poll this to wait.
    /// </summary>
    public abstract bool IsFading();
}
