/*
 * Lets the user switch the daily database file by typing a name. When editing ends, the trimmed
 * name goes to WeldeviaDailySaver.UpdateDB, which records it and loads that file. The label then
 * shows the active name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JaldeDex
{
    public class DataBaseRenamer : MonoBehaviour
    {
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private WeldeviaDailySaver saver;
        [SerializeField] private TextMeshProUGUI notificatioText;
        void Start()
        {
            inputField.onEndEdit.AddListener(RenameSavedDataFile);
            notificatioText.text = "Datafile Name: " + saver.GetDatabaseFileName();
        }

        public void RenameSavedDataFile(string input)
        {
            input = input.Trim();

            // Blank or whitespace-only input is ignored, so the current database stays active.
            if (string.IsNullOrWhiteSpace(input))
            {
                return;
            }

            string newName = input;
            saver.UpdateDB(newName);

            inputField.text = "";
            notificatioText.text = "Datafile Name: " + input;
        }
    }

}
