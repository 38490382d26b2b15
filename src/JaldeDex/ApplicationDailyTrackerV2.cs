/*
 * Shows one app's saved time for a day and, when its toggle flips, adds that time to or removes it
 * from the total kept by the ApplicationsSummariser found in the scene. SetupDailyAppInfo must run
 * before the toggle changes, because the listener registered in Start reads the day data it
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace JaldeDex
{
    public class ApplicationDailyTrackerV2 : MonoBehaviour
    {
        [HeaderAttribute("Saved Apps Values")]
        public Toggle trackApp;
        public TextMeshProUGUI applicationNameToTrack;
        public TextMeshProUGUI timerText;


        private SavableAppToTimeData actualDayData;

        void Start()
        {
            trackApp.onValueChanged.AddListener(SendTimeValues);
        }

        public void SetupDailyAppInfo(string name, string date, string time, SavableAppToTimeData newDayData)
        {
            actualDayData = newDayData;
            gameObject.name = name;
            applicationNameToTrack.text = name;
            timerText.text = time;
        }


        private void SendTimeValues(bool arg0)
        {
            ApplicationsSummariser summaryUI = FindObjectOfType<ApplicationsSummariser>();

            ulong[] actualValues = new ulong[]
            {
                actualDayData.hours,
                actualDayData.minutes,
                actualDayData.seconds
            };

            // Checking the row adds its hours, minutes and seconds to the running total, and
            // unchecking subtracts the same three amounts, so toggling on and then off leaves the
            // total where it started.
            if (arg0)
            {
                summaryUI.AddValues(actualValues[0], actualValues[1], actualValues[2]);
            }
            else
            {
                summaryUI.SubtractValues(actualValues[0], actualValues[1], actualValues[2]);
            }

        }

    }
}
