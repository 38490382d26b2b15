/*
 * Each frame, picks the checkmark sprite and the button label colour from whatever sprite the
 * toggle and button images currently show. The highlighted or pressed sprites select the white
 * variants, and any other sprite selects the black ones, so the foreground stays matched to the
 * state sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChangerOnPressedAndHighlited : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Sprite toggleHighlited;
    [SerializeField] private Sprite togglePressed;
    [SerializeField] private Sprite buttonHighlited;
    [SerializeField] private Sprite buttonPressed;

    [Header("Objects")]
    [SerializeField] private Image myToggle;
    [SerializeField] private Image checkMark;
    [SerializeField] private Image myButton;
    [SerializeField] private TMPro.TextMeshProUGUI buttonText;

    [Header("Switches")]
    [SerializeField] private Sprite blackCheckmark;
    [SerializeField] private Sprite whiteCheckmark;
    [SerializeField] private Color whiteText;
    [SerializeField] private Color blackText;
    /// <summary>
    /// Polled every frame instead of reacting to events; sprites are compared by reference, so any
    /// other sprite, including null, falls through to the black variant.
    /// </summary>
    void Update()
    {
        // Each half is skipped when its image is unassigned, so one component can serve just a
        // toggle or just a button.
        if (myToggle != null)
        {
            if (myToggle.sprite == toggleHighlited || myToggle.sprite == togglePressed)
            {
                checkMark.sprite = whiteCheckmark;
            }
            else
            {
                checkMark.sprite = blackCheckmark;
            }
        }

        if (myButton != null)
        {
            if (myButton.sprite == buttonHighlited || myButton.sprite == buttonPressed)
            {
                buttonText.color = whiteText;
            }
            else
            {
                buttonText.color = blackText;
            }
        }
    }
}
