/*
 * Keeps a running hours:minutes:seconds total of the app times that ApplicationDailyTrackerV2 rows
 * add or subtract, and redraws it every frame. It also shows the date and total time of the day
 * passed to RecieveDailyData. The three counters go back to zero whenever the component is
 * disabled.
 */
using TMPro;
using UnityEngine;

namespace JaldeDex
{
    public class ApplicationsSummariser : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI dateText;
        [SerializeField] private TextMeshProUGUI totalDayTimeTime;

        [SerializeField] private TextMeshProUGUI selectedAppsTime;


        private string summaryTime;
        private int hrs = 0;
        private int mins = 0;
        private int secs = 0;

        void OnDisable()
        {
            hrs = 0; mins = 0; secs = 0;
        }

        void Update()
        {
            // The text is rebuilt every frame from the int counters. D2 pads each value to at
            // least two digits, so 5 hours, 3 minutes and 7 seconds shows as 05:03:07.
            summaryTime = hrs.ToString("D2") + ":" + mins.ToString("D2") + ":" + secs.ToString("D2");
            selectedAppsTime.text = summaryTime;
        }

        /// <summary>
        /// Adds one unit at a time, carrying at most one minute and one hour. Example: 00:00:50
        /// plus 0h 0m 20s makes secs 70, which becomes mins 1 and secs 10, giving 00:01:10. Only
        /// one carry happens per unit, so the added seconds and minutes are expected to be below
        /// 60.
        /// </summary>
        public void AddValues(ulong chas, ulong menut, ulong sicund)
        {
            secs += (int)sicund;
            if (secs > 59)
            {
                mins++;
                secs -= 60;
            }

            mins += (int)menut;
            if (mins > 59)
            {
                hrs++;
                mins -= 60;
            }
            hrs += (int)chas;
        }



        /// <summary>
        /// Works like AddValues but borrows at most once per unit. Example: 00:01:10 minus 0h 0m
        /// 20s makes secs -10, which borrows a minute to give 00:00:50.
        /// </summary>
        public void SubtractValues(ulong chas, ulong menut, ulong sicund)
        {
            secs -= (int)sicund;
            if (secs < 0)
            {
                mins--;
                secs += 60;
            }

            mins -= (int)menut;
            if (mins < 0)
            {
                hrs--;
                mins += 60;
            }

            hrs -= (int)chas;
        }

        private SavableDailyData dataToShow;
        public void RecieveDailyData(SavableDailyData data)
        {
            dataToShow = data;

            // Turns the stored day key into the display form before showing it, e.g.
            // "date_12_5_2024" becomes "12/5/2024".
            string innerDateStr = MutateDataDayStringToUIForm(dataToShow.dateAsString);
            dateText.text = innerDateStr;

            dataToShow.GetTotalTime(out ulong hours, out ulong minutes, out ulong seconds);
            string totalStr = $"{hours.ToString("D2")}:{minutes.ToString("D2")}:{seconds.ToString("D2")}";
            totalDayTimeTime.text = totalStr;
        }


        /// <summary>
        /// For example "date_12_5_2024" becomes "12/5/2024"; the prefix is stripped in any case.
        /// </summary>
        public static string MutateDataDayStringToUIForm(string totalStringInDataForm)
        {
            string result = totalStringInDataForm;
            // The prefix test ignores case, so "Date_" is removed as well, and Substring drops
            // exactly the prefix's length.
            if (result.ToLower().StartsWith("date_"))
            {
                result = result.Substring("date_".Length);
            }
            if (result.Contains("_"))
            {
                result = result.Replace("_", "/");
            }
            return result;
        }
    }
}
