/*
 * Asset holding the dated per-app records. A record's time is a base TimeSpan parsed from its
 * h:m:s string plus its stopwatch's elapsed time.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace Timer
{
    [CreateAssetMenu(fileName = "SaverScriptableObject", menuName = "SaverScriptableObject")]
    public class SaverScriptableObject : ScriptableObject
    {
        [System.Serializable]
        public class SavedData
        {
            public string currentDate;
            public string activeAppName;
            public Stopwatch addStopwatch;

            public string timeAtApp;

            private TimeSpan loadedTime;

            public void UpdateAppString()
            {
                // Example: a base of 1:59:50 plus 15 s elapsed gives 2:0:5; parts are not padded,
                // and Hours leaves out whole days.
                TimeSpan elapsed = loadedTime + addStopwatch.Elapsed;
                timeAtApp = elapsed.Hours.ToString() + ":" + elapsed.Minutes.ToString() + ":" + elapsed.Seconds.ToString();
            }
            /// <summary>
            /// The new stopwatch starts from zero, so the base time carries the earlier total; a
            /// string without three integer parts leaves the base at zero.
            /// </summary>
            public void LoadStopwatch()
            {
                addStopwatch = new Stopwatch();
                loadedTime = TimeSpan.Zero;
                string[] parts = timeAtApp.Split(':');
                if (parts.Length == 3 &&
                     int.TryParse(parts[0], out int hours) &&
                     int.TryParse(parts[1], out int minutes) &&
                     int.TryParse(parts[2], out int seconds))
                {
                    loadedTime = new TimeSpan(hours, minutes, seconds);
                }
            }
        }

        public SavedData[] applications;
    }
}
