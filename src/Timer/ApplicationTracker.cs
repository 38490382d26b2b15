// ReSharper disable once RedundantUsingDirective
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

// ReSharper disable once CheckNamespace
namespace Timer {
    /// <summary>
    /// Binds a toggle to the AppsToSave entry whose appString matches the label text. It reads the
    /// stored flag into the toggle and writes toggle changes back to the shared asset.
    /// </summary>
    public class ApplicationTracker : MonoBehaviour
    {
        [SerializeField] private Toggle toggleToTrack;
        [SerializeField] private TextMeshProUGUI applicationNameToTrack;
        [SerializeField] private AppsToSave applications;
        [Header("ReadOnly")]
        public string applicationName;
        public bool appBool;
        

        private void OnEnable()
        {
            // The label is read one second later rather than now, so text set after enabling is
            // picked up. Invoke finds the method by this name string.
            Invoke("DelayedStart", 1.0f); 
   

            toggleToTrack.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void DelayedStart()
        {
            applicationName = applicationNameToTrack.text;
            // Setting isOn fires onValueChanged when the value differs, which writes the same flag
            // back through SetBoolValue.
            appBool = GetBoolValue(applicationName);
            // ReSharper disable once Unity.InefficientPropertyAccess
            toggleToTrack.isOn = appBool;

        }

        /// <summary>
        /// Linear search in which the first entry with an equal name wins if a name appears twice.
        /// </summary>
        private bool GetBoolValue(string appName)
        {
            foreach (var pair in applications.pairs)
            {
                if (pair.appString == appName)
                {
                    return pair.boolValue;
                }
            }
            return false; // Default value if the string is not found in the array
        }

        /// <summary>
        /// Until DelayedStart runs, applicationName still holds its earlier value, so a change made
        /// in that second is written under that name.
        /// </summary>
        private void OnToggleValueChanged(bool value)
        {
            appBool = value;
            SetBoolValue(applicationName, appBool);
        }

        /// <summary>
        /// Only the first matching entry changes; an unknown name changes nothing and adds no
        /// entry.
        /// </summary>
        private void SetBoolValue(string appName, bool value)
        {
            for (int i = 0; i < applications.pairs.Length; i++)
            {
                if (applications.pairs[i].appString == appName)
                {
                    applications.pairs[i].boolValue = value;
                    return;
                }
            }
        }
    }
}
