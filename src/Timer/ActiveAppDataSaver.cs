/*
 * A ScriptableObject asset holding an array of entries, each pairing an application name with a
 * Stopwatch and a text copy of its elapsed time, which UpdateAppString rebuilds when called.
 */
using System.Diagnostics;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Timer {
    [CreateAssetMenu(fileName = "ActiveApplicationsData", menuName = "ActiveApplicationsData")]
    public class ActiveAppDataSaver : ScriptableObject
    {
        [System.Serializable]
        public class AppTimerPair
        {
            public string activeAppName;
            public Stopwatch appStopwatch;
            public string timeAtApp;

            public void UpdateAppString()
            {
                // The parts are not zero-padded, so 1 h 5 min 3 s gives "1:5:3". Hours is only the
                // hour part of the TimeSpan, so whole days are left out.
                timeAtApp = appStopwatch.Elapsed.Hours.ToString() + ":" + appStopwatch.Elapsed.Minutes.ToString() + ":" + appStopwatch.Elapsed.Seconds.ToString();
            }
        }

        public AppTimerPair[] values;
    }
}
