/*
 * Shows exactly one of two icons, based on the shared skip-mode value: the autoplay icon when it
 * equals SkipMode.auto, and the other icon for any other value.
 */
using JG_Lib.Utility;
using UnityEngine;

public class SkipModeTester : MonoBehaviour
{
    [SerializeField] GameObject autoplayIcon;
    [SerializeField] GameObject butterflyIcon;

    [SerializeField] Var_int skipModeCurrent;

    private void Start()
    {
        if (skipModeCurrent.Value == (int)SkipMode.auto)
        {
            autoplayIcon.SetActive(true);
            butterflyIcon.SetActive(false);
        }
        else
        {
            autoplayIcon.SetActive(false);
            butterflyIcon.SetActive(true);
        }
    }
    /// <summary>
    /// OnEnable repeats the check so that the icons refresh each time the object is enabled again.
    /// </summary>
    private void OnEnable()
    {
        if (skipModeCurrent.Value == (int)SkipMode.auto)
        {
            autoplayIcon.SetActive(true);
            butterflyIcon.SetActive(false);
        }
        else
        {
            autoplayIcon.SetActive(false);
            butterflyIcon.SetActive(true);
        }
    }
}
