/*
 * Tracks how long the user spends in chosen desktop applications each day. The WindowsFuncsUpdates
 * coroutine polls for the idle duration and the foreground process name and stores them in fields.
 * Update reads those fields to drive a TimerState machine. Only while a usable app is focused and
 * the user is not idle does it add whole seconds to dailyData for that app. allApps decides which
 * process names count as usable; it is built by UpdateAppsList or replaced through
 * SetExternalDataSettings. A second coroutine swaps dailyData for a fresh record when the calendar
 * date changes.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using TMPro;
using System.Threading;
using System.Collections.Generic;

namespace JaldeDex
{
    public class TimeManager : MonoBehaviour
    {
        [SerializeField] SavableDailyData dailyData;
        
        /// <summary>
        /// Idle limit in seconds; AreWeIdling compares it against lastIdleInSec.
        /// </summary>
        [SerializeField] int idleTresholdTime = 300;
        /// <summary>
        /// When true, UpdateAppsList registers only processes that match an entry of
        /// directModeApps; when false, it registers every process as not usable.
        /// </summary>
        [SerializeField] bool directMode = true;
        
        [SerializeField] List<string> directModeApps = new List<string>();
        [SerializeField] List<AudioSource> audioSource = new List<AudioSource>();
        public JG_Lib.Utility.Var_float volumeLevel;

        [Header("Debug")]
        [SerializeField] TextMeshProUGUI status;
        [SerializeField] TextMeshProUGUI debugText;
        [SerializeField] TimerState m_timerState;

        [Header("Read Only")]
        [SerializeField] List<AppNameToUse> appes = new List<AppNameToUse>();
        /// <summary>
        /// Truncated result of GetLastIdleDur divided by 1000, refreshed by WindowsFuncsUpdates.
        /// </summary>
        [SerializeField] uint lastIdleInSec;

        // Core variables
        public string currentlyActiveApplication = "";
        /// <summary>
        /// Keyed by exact process name; a name absent from it is treated as not usable.
        /// </summary>
        Dictionary<string, AppNameToUse> allApps = new Dictionary<string, AppNameToUse>();
        /// <summary>
        /// Holds the fraction of a second left over between UpdateElapsedTime calls.
        /// </summary>
        float secondsCounter;

        /// <summary>
        /// While set, Update does nothing and both coroutines skip their polling work but keep
        /// running.
        /// </summary>
        [NonSerialized] public bool isClosingApp = false;

        #region Properties

        // Обработчики событий
        public event Action<TimerState, TimerState> E_OnChangedState;

        public TimerState timerState
        {
            get => m_timerState;
            // The label is written before the event fires, so status must be assigned. The event
            // fires on every assignment, even one that leaves the value unchanged.
            set
            {
                var oldState = m_timerState;
                var newState = value;
                m_timerState = value;
                status.text = m_timerState.ToString();

                E_OnChangedState?.Invoke(oldState, newState);
            }
        }
        #endregion Properties

        #region Classes
        [System.Serializable]
        public class AppNameToUse : IComparable<AppNameToUse>, IEquatable<AppNameToUse>
        {
            public string appName;
            public bool isUsable;
            public MatchingMode matchingMode;

            public enum MatchingMode
            {
                None = 0,
                Weak = 1,
                Strong = 2
            }

            public int CompareTo(AppNameToUse other)
            {
                // A null other compares as equal. Ordering ignores case, while Equals and
                // GetHashCode compare appName exactly.
                if (other == null) return 0;
                return string.Compare(this.appName, other.appName, StringComparison.OrdinalIgnoreCase);
            }

            public bool Equals(AppNameToUse other)
            {
                if (other == null) return false;
                return this.appName == other.appName;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is AppNameToUse)) return false;
                return Equals((AppNameToUse)obj);
            }

            public override int GetHashCode()
            {
                return this.appName.GetHashCode();
            }
        }
        #endregion Classes
        #region Enums

        public enum TimerState
        {
            NotStarted,
            Started,
            RunningUsableAppSelected,
            RunningNotUsableAppSelected,
            RunningUsableAppButIddle,
            Paused,
            Stoppped,
        }
        #endregion Enums

        // =============================================
        void Start()
        {
            Application.targetFrameRate = 60;

            UpdateAppsList();

            // A zero day, month or year marks the record as never dated, so a record for today is
            // created before tracking starts.
            if (dailyData.day == 0 || dailyData.month == 0 || dailyData.year == 0)
            {
                SetNewDay();
            }

            StartCoroutine(WindowsFuncsUpdates());
            StartCoroutine(DateRefreshUpdate());
        }
        // Update is called once per frame
        public void Update()
        {
            if (isClosingApp == true) return;
            // Until at least one app is registered, the state machine stays frozen in whatever
            // state it holds.
            if (allApps.Count == 0) return;
            
            // NotStarted and Stoppped fall to default, and nothing here enters Paused, so Update
            // never leaves those states on its own; only an outside write to timerState does.
            switch (m_timerState)
            {
                case TimerState.Started:
                    if (IsSelectedAppUsableOne())
                    {
                        if (AreWeIdling()) timerState = TimerState.RunningUsableAppButIddle;
                        else timerState = TimerState.RunningUsableAppSelected;
                    }
                    else
                    {
                        timerState = TimerState.RunningNotUsableAppSelected;
                    }
                    break;

                case TimerState.RunningUsableAppSelected:

                    // Idling is checked before usability, so a usable app left idle goes to
                    // RunningUsableAppButIddle rather than to the not-usable state.
                    if (AreWeIdling()) timerState = TimerState.RunningUsableAppButIddle;
                    else if (!IsSelectedAppUsableOne()) timerState = TimerState.RunningNotUsableAppSelected;

                    // Reads the state after the checks above, so time is added only on a frame
                    // where the app is still usable and the user is active.
                    if (timerState == TimerState.RunningUsableAppSelected)
                    {
                        UpdateElapsedTime();
                    }

                    break;
                    
                case TimerState.RunningNotUsableAppSelected:
                    // Goes straight to the usable state without an idle check; the
                    // RunningUsableAppSelected case does that check on the next frame.
                    if (IsSelectedAppUsableOne()) timerState = TimerState.RunningUsableAppSelected;
                    break;

                case TimerState.RunningUsableAppButIddle:
                    // Returns to Started rather than the usable state, so Started re-checks which
                    // app is focused on the next frame.
                    if (!AreWeIdling()) timerState = TimerState.Started;
                    break;

                case TimerState.Paused:
                    if (IsSelectedAppUsableOne())
                    {
                        timerState = TimerState.Started;
                    }
                    break;

                default:
                    break;
            }
        }

        // =============================================
        // External Calls
    
        public void TestingButtonPressed()
        {
            // Copies the dictionary values into the appes list shown under Read Only.
            appes = GetAllAppsList();
        }

        #region getters & setters

        public Dictionary<string, AppNameToUse> GetAllAppsListAsDict()
        {
            // Returns the live dictionary, so a caller's edits change what this component tracks.
            return this.allApps;
        }
        public List<AppNameToUse> GetAllAppsList()
        {
            // Builds a new list on each call; the AppNameToUse objects inside are still shared
            // with allApps.
            return this.allApps.Values.ToList();
        }
        public string GetCurrentActiveApplication()
        {
            return this.currentlyActiveApplication;
        }
        public SavableDailyData GetDailyData()
        {
            return this.dailyData;
        }
        public void SetDailyData(SavableDailyData newDailyData)
        {
            this.dailyData = newDailyData;
        }
        public void ResetDetectedTime()
        {
            dailyData.ClearData();
        }
        public bool AreWeIdling()
        {
            // Strictly greater: with the default threshold of 300, an idle time of 300 seconds
            // still counts as active and 301 counts as idle.
            return idleTresholdTime < lastIdleInSec;
        }
        public bool IsSelectedAppUsableOne()
        {
            // Simple check if app is determined as usable for UI
            if (!allApps.ContainsKey(currentlyActiveApplication)) return false;
            return allApps[currentlyActiveApplication].isUsable;
        }

        public bool IsSelectedAppIsTimer()
        {
            return IsAppTheTimer(currentlyActiveApplication);
        }

        bool IsAppTheTimer(string name)
        {
            // Matches this program's own windows by exact name or substring, so UpdateAppsList
            // never registers or times them.
            return name == "JaldeDex" || name.Contains("Weldevia") || name.Contains("Timer") || name == "Self";
        }

        #endregion getters & setters

        #region settings stuff

        // In settings, when someones overrides it, we call this one
        public void SetExternalDataSettings(Dictionary<string, AppNameToUse> loadedAppsData)
        {
            // Stores the caller's dictionary itself rather than a copy, so later changes on either
            // side are shared.
            this.allApps = loadedAppsData;
        }

        public int GetIdleTime()
        {
            return this.idleTresholdTime;
        }
        public void SetNewIdleTime(int newIdleTime)
        {
            this.idleTresholdTime = newIdleTime;
        }

        public string GetDateKey(ulong day, ulong month, ulong year)
        {
            // No zero padding: day 5 and month 3 give "5-3-" followed by the year.
            return $"{day}-{month}-{year}";
        }

        public void UpdateAppsList()
        {
            foreach (string appName in ActiveWindowExtentions.GetAllProcessesAppNames())
            {
                // Names already in allApps are left untouched, so entries loaded through
                // SetExternalDataSettings keep their settings.
                if (allApps.ContainsKey(appName)) continue;
                
                if (IsAppTheTimer(appName)) continue;
                if (IsAppTheTimer(appName.ToLower())) continue;
                
                if (!directMode)
                {
                    AppNameToUse singleApp = new AppNameToUse
                    {
                        appName = appName,
                        isUsable = false,
                        matchingMode = AppNameToUse.MatchingMode.None
                    };
                    allApps[appName] = singleApp;
                }
                else
                {
                    // Every matching entry writes allApps[appName]. When several user entries
                    // match one process, the last one in the list decides its mode and usability.
                    foreach (string appNameFromUser in directModeApps)
                    {
                        bool ignoreCaseEqual = string.Equals(appNameFromUser, appName, StringComparison.OrdinalIgnoreCase);
                        // True when the user's entry contains the process name; the next line
                        // tests the reverse. Both use case-sensitive ordinal matching.
                        bool processContainsUserName = appNameFromUser.Contains(appName);
                        bool usersNameContainsAppName = appName.Contains(appNameFromUser);

                        if (ignoreCaseEqual || processContainsUserName || usersNameContainsAppName)
                        {
                            AppNameToUse.MatchingMode mm = AppNameToUse.MatchingMode.Weak;
                            // Entry "Code" and process "code" match ignoring case, so the result
                            // is Strong and usable. Entry "chrome" and process "chrome_helper"
                            // match only because the process name contains the entry, so the
                            // result is Weak and not usable.
                            if (ignoreCaseEqual || processContainsUserName) mm = AppNameToUse.MatchingMode.Strong;

                            AppNameToUse singleApp = new AppNameToUse
                            {
                                appName = appName,
                                isUsable = ignoreCaseEqual || processContainsUserName,
                                matchingMode = mm
                            };
                            allApps[appName] = singleApp;
                        }
                    }
                }
            }
        }
        
        public void TryRefreshDailyData()
        {
            // Do start of new day detection
            bool dels = (long)dailyData.day != DateTime.Today.Day;
            bool dels2 = (long)dailyData.month != DateTime.Today.Month;
            bool dels3 = (long)dailyData.year != DateTime.Today.Year;

            bool isNewDay = dels || dels2 || dels3;

            // Checked only every 30 seconds, so seconds counted shortly after midnight can still
            // land in the previous day's record.
            if (isNewDay) SetNewDay();
        }
        void SetNewDay()
        {
            // Replaces the record object instead of clearing it, so anyone holding the previous
            // SavableDailyData keeps the old day's totals.
            dailyData = new SavableDailyData();
            dailyData.SetupDate(
                (ulong)DateTime.Now.Day,
                (ulong)DateTime.Now.Month,
                (ulong)DateTime.Now.Year
            );
        }
        IEnumerator DateRefreshUpdate()
        {
            while (true)
            {
                // Real-time wait, so the check still runs every 30 seconds when Time.timeScale is
                // changed.
                yield return new WaitForSecondsRealtime(30f);
                if (isClosingApp == true) continue;
                TryRefreshDailyData();
            }
        }
        IEnumerator WindowsFuncsUpdates()
        {
            while (true)
            {
                // Wait for next frame to start
                yield return 0;

                // The continue comes after the frame wait, so while closing the loop idles one
                // frame at a time instead of spinning.
                if (isClosingApp == true) continue;

                // Get time since last action (in sec)
                uint lastIdleTime = ActiveWindowExtentions.GetLastIdleDur();

                // Integer division truncates, so 4999 becomes 4.
                lastIdleInSec = lastIdleTime / 1000;

                // The frame wait and the two 0.1-second real-time waits space each pair of
                // readings about 0.2 seconds plus a frame apart.
                yield return new WaitForSecondsRealtime(0.1f);

                // Get currently active window process file name
                currentlyActiveApplication = ActiveWindowExtentions.GetProcessAppNameOfActiveWindow();

                yield return new WaitForSecondsRealtime(0.1f);
            }
        }
        #endregion  settings stuff

        void UpdateElapsedTime()
        {
            secondsCounter += Time.deltaTime;
            // At 60 frames per second deltaTime is about 0.0167, so the counter passes 1 after 61
            // frames. It then credits one second to the focused app and keeps the 0.0167 leftover
            // after the subtraction. A long frame's extra seconds are credited one per later call.
            if (secondsCounter > 1f)
            {
                dailyData.AddOneSecond(currentlyActiveApplication);
                
                // Update counter
                ulong _, minutes, hours;
                dailyData.GetTotalTime(out _, out minutes, out hours);

                secondsCounter -= 1f;
            }
        }
    }
}
