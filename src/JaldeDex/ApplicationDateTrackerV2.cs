/*
 * Represents one saved day in the history list. It shows the day's date and total time, and its
 * button opens the detailed view through UIDisplayManager. When its toggle changes, it adds the
 * day's total time to, or subtracts it from, the scene's DaysSummariser. SetupDaylyInfo supplies
 * the SavableDailyData that both handlers read, so it must run before either handler is used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace JaldeDex
{
    public class ApplicationDateTrackerV2 : MonoBehaviour
    {
        public Toggle dayToggle;

        public TextMeshProUGUI dayDateValue;
        public TextMeshProUGUI timeTotal;

        public Button dayButton;

        public SavableDailyData actualDayData;


        void Start()
        {
            dayToggle.onValueChanged.AddListener(SendTimeValuesToDaySummary);
            dayButton.onClick.AddListener(ButtonPressed);
         }


        public void SetupDaylyInfo(
            string date, 
            string totalDayTime,
            SavableDailyData newDailyData)
        {
            dayDateValue.text = date;
            timeTotal.text = totalDayTime;
            actualDayData = newDailyData;

            gameObject.name = date;
        }

        void ButtonPressed()
        {
            FindObjectOfType<UIDisplayManager>().ShowHistoryDetailed(actualDayData);
        }

        /// <summary>
        /// If the toggle was on, clearing it here fires SendTimeValuesToDaySummary with false, so
        /// this day's time is taken back out of the summariser before the row is hidden.
        /// </summary>
        private void OnDisable()
        {
            dayToggle.isOn = false;
        }

        private void SendTimeValuesToDaySummary(bool arg0)
        {
            DaysSummariser summaryUI = FindObjectOfType<DaysSummariser>();
            actualDayData.GetTotalTime(out ulong hours, out ulong minutes, out ulong seconds);
            ulong[] actualValues = new ulong[]
            {
                hours,
                minutes,
                seconds
            };

            if (arg0)
            {
                Debug.Log("Going To add daily time");
                summaryUI.AddValues(actualValues[0], actualValues[1], actualValues[2]);
            }
            else
            {
                Debug.Log("Going To subtract daily time");
                // Only the subtract path checks for the summariser, because it can be reached from
                // OnDisable. Unity's bool conversion also treats a destroyed summariser as
                // missing.
                if (!summaryUI)
                {
                    return;
                }
                summaryUI.SubtractValues(actualValues[0], actualValues[1], actualValues[2]);
            }

        }
    }
}
