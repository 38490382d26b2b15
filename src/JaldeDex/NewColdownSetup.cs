/*
 * Lets the user set the idle cooldown in seconds through an input field. A non-empty entry is
 * parsed, applied to TimeManager and saved through JaldeDexSettingsSaver, and the label is
 * updated.
 */
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JaldeDex
{
    public class NewColdownSetup : MonoBehaviour
    {
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private JaldeDexSettingsSaver saver;
        [SerializeField] private TimeManager timeManager;
        [SerializeField] private TextMeshProUGUI notificatioText;
        void Start()
        {
            inputField.onEndEdit.AddListener(SetupNewColdown);

            notificatioText.text = "CurrentColdown is: " + timeManager.GetIdleTime().ToString() + " sec";
        }

        public void SetupNewColdown(string input)
        {
            if (input == "")
            {
                return;
            }
            // int.Parse throws on non-numeric text, and then none of the following steps run.
            int newValue = int.Parse(input);
            timeManager.SetNewIdleTime(newValue);

            saver.SaveInputColdown(newValue);
            inputField.text = "";
            notificatioText.text = "Current Coldown is: " + input + " sec";
        }
    }
}
