/*
 * A UI row that shows one application's name and time. One Setup overload formats the time from a
 * Stopwatch; the other takes text that is already formatted. Setup writes straight to the assigned
 * text fields, so those must be set in the inspector first.
 */
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace Timer {
    public class ApplicationSavedTracker : MonoBehaviour
    {
        [Header("Saved Apps Values")]
        [SerializeField] private SaverScriptableObject SavedApps;
        [SerializeField] Stopwatch stopwatch;
        public Toggle trackApp;
        public TextMeshProUGUI applicationNameToTrack;
        public TextMeshProUGUI timerText;
        [Header("ReadOnly")]
        public string appDate;
        public string applicationName;
        public string appTime;


        public void Setup(string name, Stopwatch transferedStopwatch, string date)
        {
            applicationNameToTrack.text = name;
            stopwatch = transferedStopwatch;
            // Shown with spaced colons and no padding, for example "2 : 7 : 30".
            timerText.text = transferedStopwatch.Elapsed.Hours.ToString() + " : " + transferedStopwatch.Elapsed.Minutes.ToString() + " : " + transferedStopwatch.Elapsed.Seconds.ToString();
            appDate = date;
            applicationName = name;
            // appTime keeps the standard TimeSpan format instead, for example "02:07:30.1234567",
            // so it differs from the text on screen.
            appTime = transferedStopwatch.Elapsed.ToString();

        }
        /// <summary>
        /// The time string is copied unchanged to both the display and appTime, with no formatting.
        /// </summary>
        public void Setup(string name, string time, string date)
        {
            applicationNameToTrack.text = name;
            timerText.text = time;
            appDate = date;
            applicationName = name;
            appTime = time;
        }
    }
}
