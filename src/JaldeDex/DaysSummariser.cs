/*
 * Keeps the running hours:minutes:seconds total of the days toggled in the history list by
 * ApplicationDateTrackerV2. It redraws the total every frame and zeroes it when disabled.
 */
using TMPro;
using UnityEngine;

namespace JaldeDex
{
    public class DaysSummariser : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI SelectedDaysOverallTime;

        
        private string summaryTime;
        private int hrs = 0;
        private int mins = 0;
        private int secs = 0;

        void Update()
        {
            summaryTime = hrs.ToString("D2") + ":" + mins.ToString("D2") + ":" + secs.ToString("D2");
            SelectedDaysOverallTime.text = summaryTime;
        }

        private void OnDisable()
        {
            hrs = 0; mins = 0; secs = 0;
        }

        /// <summary>
        /// Uses the same one-carry arithmetic as ApplicationsSummariser. Example: 01:59:30 plus 0h
        /// 1m 40s makes secs 70, which becomes 10 and raises mins to 60. Adding 1 minute makes mins
        /// 61, which becomes 1 and raises hrs to 2, giving 02:01:10.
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
        /// Borrows at most once per unit. Removing more than was added drives hrs below zero.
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
    }
}
