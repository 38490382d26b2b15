/*
 * When the button is clicked, the input text is parsed as a float. On success, the value goes to
 * the tracker as the new idle threshold, which is saved to PlayerPrefs, and the field is cleared.
 * On failure, a warning is logged and the text is kept.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Timer
{
    public class inputFieldTransition : MonoBehaviour
    {
        [SerializeField] TMP_InputField inputField;
        [SerializeField] Button button;
        [SerializeField] RunningApplicationsTracker runningApplicationsTracker;

        void Start()
        {
            button.onClick.AddListener(ConvertInputToCD);
        }

        void ConvertInputToCD()
        {
            if (float.TryParse(inputField.text, out float _time))
            {
                runningApplicationsTracker.SetupInputColdown(_time);

                inputField.text = "";
            }
            else
            {
                Debug.LogWarning("Invalid input: " + inputField.text);
            }
        }
    }
}
