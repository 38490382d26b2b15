using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Timer {
    public class DateHolder : MonoBehaviour
    {
        
        public SaverScriptableObject SavedApps;
        public Toggle dayToggle;
        public TextMeshProUGUI dayDateValue;
        public TextMeshProUGUI timeTotal;
        public Button dayButton;
        private HistoryMenu historyMenu;

        private void OnEnable(){
            // Needs an active object tagged HistoryMenu that has a HistoryMenu component.
            // Otherwise this call throws.
            historyMenu = GameObject.FindGameObjectWithTag("HistoryMenu").GetComponent<HistoryMenu>();
            // The row is enabled again each time the day list comes back, so the listener is added once.
            dayButton.onClick.RemoveListener(ButtonPressed);
            dayButton.onClick.AddListener(ButtonPressed);
            
                
        }
        
        private void ButtonPressed()
        {
            // The displayed date text is passed on as is, so its format is what the history view
            // receives.
            historyMenu.OpenDetiledMenu(dayDateValue.text);

        }
    }
}
