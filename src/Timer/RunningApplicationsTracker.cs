/*
 * Measures how long the foreground application is in use and keeps per-app timers in shared data
 * assets. On start it collects running process names, adds each unseen name to the AppsToSave
 * pairs as unticked, and spawns one UI row per name. Each frame it reads the foreground app name,
 * and each fixed step it acts on timerStatus, which UIManager sets. In Started, the session
 * stopwatch and the app's timers run only while that app's pair is ticked. Per-app time is kept
 * both in the ActiveAppDataSaver session array and in dated SaverScriptableObject records, which
 * are written to PlayerPrefs as JSON every thirty seconds.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Timer
{
    public class RunningApplicationsTracker : MonoBehaviour
    {
        /// <summary>
        /// Pairs of app name and tick flag; CheckBoolInTheList reads the flag of the foreground
        /// app.
        /// </summary>
        public AppsToSave appsToSave;
        /// <summary>
        /// Session timers, one per app name; emptied in Start and by UIManager's resets.
        /// </summary>
        public ActiveAppDataSaver appsToSaveTime;
        /// <summary>
        /// Dated records, matched by app name plus date string and persisted as JSON.
        /// </summary>
        public SaverScriptableObject scriptableSaves;

        [Header("UI Elements")]
        public Transform applicationListParent; // Parent GameObject for the application list
        public GameObject applicationPrefab;   // Prefab for each application name UI entry

        [SerializeField] TextMeshProUGUI timerStatusText; 
        [SerializeField] TextMeshProUGUI timerText;
        [SerializeField] TextMeshProUGUI currentAppText;

        /// <summary>
        /// Refreshed each frame in Update; FixedUpdate and TrackCurrentAppTime read it.
        /// </summary>
        [SerializeField] string CurrentlyActiveApplication;
        [SerializeField] private float lastIdleInSeconds;
        public enum TimerStatus
        {
            NotStarted,
            RunningUsableAppSelected,
            RunningNotUsableAppSelected,
            RunningUsableAppButIddle,
            Paused,
            Started,
            Stoppped
        }
        [Header("Read Only")]
        public TimerStatus timerStatus = TimerStatus.Stoppped;

        /// <summary>
        /// Replaced in Start by the PlayerPrefs value, or by 10 when none is stored, and later by
        /// SetupInputColdown.
        /// </summary>
        [SerializeField] private float idlingTreshold = 10f;
        [SerializeField] private List<string> runningApplications = new List<string>(); // List to store the application names
        /// <summary>
        /// Holds the rows spawned last time, so InitializeApplicationsUI can destroy exactly those
        /// before spawning again.
        /// </summary>
        private List<GameObject> instantiatedApplications = new List<GameObject>(); // To track instantiated UI elements for reset

        private Stopwatch stopwatch;
        /// <summary>
        /// Components of the session stopwatch's Elapsed, shown in timerText.
        /// </summary>
        private long hrs, min, sec;

        /// <summary>
        /// Counts up in fixed steps toward thirtySeconds; on reaching it the daily records are
        /// saved and the count restarts at 0.
        /// </summary>
        private float estimatedTime;
        private float thirtySeconds = 30f;

        private const string InputColdownKey = "InputColdown";
        private const string DuringTheDayProgressKey = "DuringTheDayProgress";
        /// <summary>
        /// The order matters: the threshold is loaded, the name list is filled before rows are
        /// spawned from it, session timers are emptied, and then each saved record's stopwatch is
        /// rebuilt from its stored time string.
        /// </summary>
        void Start()
        {
            runningApplications.Clear();
            stopwatch = new Stopwatch();

            LoadInputColdown();
            InitialiseApplicationsList();
            InitializeApplicationsUI();
            // Drops session timers left in the asset, so each run starts with none.
            Array.Resize(ref appsToSaveTime.values, 0);
            InitializeSavedApplications();
        }

        void Update()
        {
            CurrentlyActiveApplication = ActiveWindowExtentions.GetProcessAppNameOfActiveWindow();
        }
        void FixedUpdate()
        {
            switch (timerStatus)
            {
                case TimerStatus.Paused:
                    // Stops the session stopwatch on every step; TrackCurrentAppTime then stops
                    // both timers of the app named in CurrentlyActiveApplication.
                    stopwatch.Stop();
                    TrackCurrentAppTime();
                    timerStatusText.GetComponentInChildren<Image>().color = Color.cyan;

                    break;
                case TimerStatus.Started:
                    // In Started, the timers are stopped when the foreground app is unchecked or
                    // not in the list, and run while it is ticked.
                    if (!CheckBoolInTheList())
                    {
                        // An unticked or unlisted foreground app stops the session stopwatch and
                        // that app's timers; they resume once a ticked app is in front.
                        stopwatch.Stop();
                        PauseAppTimer(CurrentlyActiveApplication);
                        timerStatusText.GetComponentInChildren<Image>().color = Color.red;
                    }
                    else
                    {
                        // Stopwatch.Start does nothing when the stopwatch is already running, so
                        // calling it on every step keeps time without resetting it.
                        stopwatch.Start();
                        TrackCurrentAppTime();
                        // Elapsed.Hours is the hours component (0 to 23), not total hours; whole
                        // days are not displayed.
                        hrs = stopwatch.Elapsed.Hours;
                        min = stopwatch.Elapsed.Minutes;
                        sec = stopwatch.Elapsed.Seconds;
                        timerText.text = hrs.ToString() + " : " + min.ToString() + " : " + sec.ToString();
                    }
                    break;
                case TimerStatus.Stoppped:
                    // Reset zeroes only the session stopwatch; the per-app timers are stopped, not
                    // cleared.
                    stopwatch.Reset();
                    hrs = 0;
                    min = 0;
                    sec = 0;
                    TrackCurrentAppTime();
                    timerText.text = hrs.ToString() + " : " + min.ToString() + " : " + sec.ToString();
                    timerStatusText.GetComponentInChildren<Image>().color = Color.gray;
                    break;
                default:
                    UnityEngine.Debug.LogError("default case wtf fix it");
                    break;
            }
            // Both labels are refreshed on every step, whatever the status.
            currentAppText.text = CurrentlyActiveApplication;
            timerStatusText.text = timerStatus.ToString();

            SaveEveryThirtySeconds();


        }
        /// <summary>
        /// Linear search of the tick pairs by exact name; AddPair uses it to avoid duplicates.
        /// </summary>
        private bool ContainsKey(string key)
        {
            foreach (var pair in appsToSave.pairs)
            {
                if (pair.appString == key)
                {
                    return true;
                }
            }
            return false;
        }
        private bool ContainsActiveKey(string key)
        {
            foreach (ActiveAppDataSaver.AppTimerPair pair in appsToSaveTime.values)
            {
                if (pair.activeAppName == key)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True only for a record of that app whose date string equals today's date as formatted by
        /// DateTime.ToString under the current culture; records from other days do not match.
        /// </summary>
        private bool ContainsSavedKey(string key)
        {
            DateTime currentDate = DateTime.Now.Date;

            foreach (SaverScriptableObject.SavedData pair in scriptableSaves.applications)
            {
                if (pair.activeAppName == key && pair.currentDate == currentDate.ToString())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the tick flag of the first pair named like the foreground app; an app not in the
        /// list counts as unticked.
        /// </summary>
        public bool CheckBoolInTheList()
        {
            foreach (var pair in appsToSave.pairs)
            {
                if (pair.appString == CurrentlyActiveApplication)
                {
                    return pair.boolValue;
                }
            }
            return false;
        }
        /// <summary>
        /// Appends by growing the array by one; a name already present is left as it is, so its
        /// earlier tick is kept.
        /// </summary>
        private void AddPair(string key, bool value)
        {
            if (ContainsKey(key))
            {
                return;
            }

            AppsToSave.StringBoolPair newPair = new AppsToSave.StringBoolPair();
            newPair.appString = key;
            newPair.boolValue = value;

            int currentLength = appsToSave.pairs.Length;
            Array.Resize(ref appsToSave.pairs, currentLength + 1);
            appsToSave.pairs[currentLength] = newPair;
        }
        /// <summary>
        /// Merges the current process names into runningApplications without duplicates; names of
        /// processes that have since exited stay in the list.
        /// </summary>
        public void InitialiseApplicationsList()
        {    
            foreach (string appName in ActiveWindowExtentions.GetAllProcessesAppNames())
            {
                if (!runningApplications.Contains(appName))
                {
                    runningApplications.Add(appName);
                    AddPair(appName,false);
                }
            }
        }
        /// <summary>
        /// Destroys the rows spawned last time, then spawns one row per name in
        /// runningApplications, each GameObject named after its app.
        /// </summary>
        public void InitializeApplicationsUI()
        {
            foreach (GameObject uiElement in instantiatedApplications)
            {
                Destroy(uiElement);
            }
            instantiatedApplications.Clear();


            foreach (string appName in runningApplications)
            {

                GameObject uiElement = Instantiate(applicationPrefab, applicationListParent);
                uiElement.name = appName;
                // Passing true also finds the text component on inactive children.
                uiElement.GetComponentInChildren<TextMeshProUGUI>(true).text = appName;
                instantiatedApplications.Add(uiElement);
            }

        }
        /// <summary>
        /// Gives each saved record a new stopwatch and reloads its base time from its time string;
        /// with an empty array nothing happens.
        /// </summary>
        public void InitializeSavedApplications()
        {
            if (scriptableSaves.applications.Length != 0)
            {
                foreach (var pair in scriptableSaves.applications)
                {
                    pair.LoadStopwatch();
                }
            }
        }
        private void CalculateSummOfActiveTimers()
        {
            long totalHours = 0, totalMinutes = 0, totalSeconds = 0;
            foreach (var pair in appsToSaveTime.values)
            {
                totalHours += pair.appStopwatch.Elapsed.Hours;
                totalMinutes += pair.appStopwatch.Elapsed.Minutes;
                totalSeconds += pair.appStopwatch.Elapsed.Seconds;
            }
        }


        private void CalculateSummOfDailyTimers()
        {
            //Summ of all the saved apps timers during the date
            long totalHours = 0, totalMinutes = 0, totalSeconds = 0;
            foreach (var pair in scriptableSaves.applications)
            {
                DateTime currentDate = DateTime.Now.Date;
                if (pair.currentDate == currentDate.ToString())
                {
                    totalHours += pair.addStopwatch.Elapsed.Hours;
                    totalMinutes += pair.addStopwatch.Elapsed.Minutes;
                    totalSeconds += pair.addStopwatch.Elapsed.Seconds;
                }
            }
        }
        /// <summary>
        /// Destroys every row under the list parent; instantiatedApplications keeps the destroyed
        /// references until InitializeApplicationsUI clears it.
        /// </summary>
        public void ResetSessionMembers()
        {
            for (int i = 0; i < applicationListParent.childCount; i++)
            {
                Destroy(applicationListParent.GetChild(i).gameObject);
            }
        }




        public string GetCurrentApplicationName()
        {
            return CurrentlyActiveApplication;
        }
        /// <summary>
        /// Compares the name read in Update with a fresh query. If the foreground app changed in
        /// between, the old name's timers are stopped. Otherwise Started starts or creates timers
        /// for it, Paused and Stoppped stop them, and the other states do nothing.
        /// </summary>
        public void TrackCurrentAppTime()
        {
            string previousApp = CurrentlyActiveApplication;

            if (CurrentlyActiveApplication == ActiveWindowExtentions.GetProcessAppNameOfActiveWindow())
            {
                switch (timerStatus)
                {
                    case TimerStatus.NotStarted:
                        break;
                    case TimerStatus.RunningUsableAppSelected:
                        break;
                    case TimerStatus.RunningNotUsableAppSelected:
                        break;
                    case TimerStatus.RunningUsableAppButIddle:
                        break;
                    case TimerStatus.Paused:
                        PauseAppTimer(previousApp);
                        break;
                    case TimerStatus.Started:
                        AddAndStartActiveAppTimer();
                        break;
                    case TimerStatus.Stoppped:
                        PauseAppTimer(previousApp);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                PauseAppTimer(previousApp);
            }
        }
        /// <summary>
        /// Skips an empty or null name. Otherwise it resumes today's record for the app or appends
        /// a new one, then resumes the app's session timer or appends a new one.
        /// </summary>
        private void AddAndStartActiveAppTimer()
        {
            if (CurrentlyActiveApplication == "" || CurrentlyActiveApplication == null)
            {
                return;
            }
            else
            {
                DateTime currentDate = DateTime.Now.Date;

                if (ContainsSavedKey(CurrentlyActiveApplication))
                {
                    foreach (SaverScriptableObject.SavedData pair in scriptableSaves.applications)
                    {
                        if (pair.activeAppName == CurrentlyActiveApplication && pair.currentDate == currentDate.ToString())
                        {
                            // A record may have no stopwatch yet; LoadStopwatch creates one and
                            // reloads the base time from the time string.
                            if (pair.addStopwatch == null)
                            {
                                pair.LoadStopwatch();
                            }
                            pair.addStopwatch.Start();
                            pair.UpdateAppString();
                        }
                    }
                }
                else
                {
                    // A new record gets a stopwatch that is not running; it starts on the next
                    // step, when ContainsSavedKey finds the record. Its timeAtApp stays unset
                    // until UpdateAppString runs then.
                    SaverScriptableObject.SavedData NewApplicationSave = new SaverScriptableObject.SavedData();
                    NewApplicationSave.currentDate = currentDate.ToString();
                    NewApplicationSave.activeAppName = CurrentlyActiveApplication;
                    NewApplicationSave.addStopwatch = new Stopwatch();

                    int SavedLenght = scriptableSaves.applications.Length + 1;

                    Array.Resize(ref scriptableSaves.applications, SavedLenght);
                    scriptableSaves.applications[SavedLenght - 1] = NewApplicationSave;
                }

                if (ContainsActiveKey(CurrentlyActiveApplication))
                {
                    foreach (ActiveAppDataSaver.AppTimerPair pair in appsToSaveTime.values)
                    {
                        if (pair.activeAppName == CurrentlyActiveApplication)
                        {
                            pair.appStopwatch.Start();
                            pair.UpdateAppString();
                        }
                    }
                }
                else
                {
                    // Same pattern for the session array: the timer is created stopped and started
                    // on the next step.
                    ActiveAppDataSaver.AppTimerPair currentApplicationPair = new ActiveAppDataSaver.AppTimerPair();
                    currentApplicationPair.activeAppName = CurrentlyActiveApplication;
                    currentApplicationPair.appStopwatch = new Stopwatch();

                    int currentLength = appsToSaveTime.values.Length + 1;

                    Array.Resize(ref appsToSaveTime.values, currentLength);
                    appsToSaveTime.values[currentLength - 1] = currentApplicationPair;
                }

            }

        }
        /// <summary>
        /// Stops the session timer and every dated record with that name, whatever their date,
        /// refreshing each time string; a null name does nothing.
        /// </summary>
        private void PauseAppTimer(string previousApp)
        {
            if (previousApp == null)
            {
                return;
            }
            else
            {
                foreach (ActiveAppDataSaver.AppTimerPair pair in appsToSaveTime.values)
                {
                    if (pair.activeAppName == previousApp)
                    {
                        pair.appStopwatch.Stop();
                        pair.UpdateAppString();
                    }
                }

                foreach (SaverScriptableObject.SavedData pair in scriptableSaves.applications)
                {
                    if (pair.activeAppName == previousApp)
                    {
                        if (pair.addStopwatch == null)
                        {
                            pair.LoadStopwatch();
                        }
                        pair.addStopwatch.Stop();
                        pair.UpdateAppString();
                    }
                }
            }
        }
        /// <summary>
        /// Persists the new threshold to PlayerPrefs at once.
        /// </summary>
        public void SetupInputColdown(float inputCDN)
        {
            idlingTreshold = inputCDN;
            SaveInputColdown();
        }

        /// <summary>
        /// Has an effect only from Paused; other states are left as they are.
        /// </summary>
        public void Resume()
        {
            if (timerStatus == TimerStatus.Paused)
            {
                timerStatus = TimerStatus.Started;
            }
        }

        private void SaveEveryThirtySeconds()
        {
            // With a 0.02 s fixed step, 1500 steps add up to thirty seconds.
            estimatedTime += Time.fixedDeltaTime;

            if (estimatedTime >= thirtySeconds)
            {
                estimatedTime = 0;
                SaveDuringTheDayProgress();
            }
        }

        public void SaveInputColdown()
        {
            PlayerPrefs.SetFloat(InputColdownKey, idlingTreshold);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Falls back to 10 when no value has been stored.
        /// </summary>
        public void LoadInputColdown()
        {
            if (PlayerPrefs.HasKey(InputColdownKey))
            {
                idlingTreshold = PlayerPrefs.GetFloat(InputColdownKey);
            }
            else
            {
                idlingTreshold = 10;
            }
        }
        /// <summary>
        /// Writes the daily records, with their times brought up to date, to PlayerPrefs.
        /// </summary>
        public void SaveDuringTheDayProgress()
        {
            foreach (SaverScriptableObject.SavedData pair in scriptableSaves.applications)
            {
                // LoadStopwatch later parses this string, so it must be current before the asset
                // is serialized.
                pair.UpdateAppString();
            }
            // The whole asset, with the records of every date, is stored under a single key.
            PlayerPrefs.SetString(DuringTheDayProgressKey, JsonUtility.ToJson(scriptableSaves));
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Reads the daily records back and rebuilds their stopwatches from the saved times.
        /// </summary>
        public void LoadDuringTheDayProgress()
        {
            if (PlayerPrefs.HasKey(DuringTheDayProgressKey))
            {
                // Overwrites the asset's fields in place, then rebuilds each record's stopwatch
                // from the loaded time strings; without the key, nothing changes.
                JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(DuringTheDayProgressKey), scriptableSaves);
                InitializeSavedApplications();
            }
        }
        public void ShowDuringTheDayProgress()
        {
            // Coded in HistoryMenu
        }

    }
}
