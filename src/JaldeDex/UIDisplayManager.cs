/*
 * Drives the tracker's main screen: it shows today's running total every frame, opens and closes
 * the application-settings and history panels, and resets data or quits. Buttons taken from a
 * fixed-order Inspector list call ShowSettings/HideSettings and ShowHistory/HideHistory, which
 * save the timer state on open, restore it on close, and fill their lists through coroutines that
 * spawn one prefab per frame. TimeManager state-change events are watched so that a Paused→Started
 * or unusable→usable switch closes open menus, unless isClosingApp is set. Persistence goes
 * through the daily and settings savers, whose files ResetAllData deletes before quitting.
 */
using Doozy.Engine;
using Doozy.Engine.UI;
using Doozy.Engine.Nody;
using Newtonsoft.Json;
using RTLTMPro;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JaldeDex
{
    public class UIDisplayManager : MonoBehaviour
    {
        [Header("Managers")]
        [SerializeField] TimeManager timeManager;
        [SerializeField] WeldeviaDailySaver weldeviaDailySaver;
        [SerializeField] JaldeDexSettingsSaver weldeviaSettingsSaver;

        [Header("Applications Settings")]
        public Transform applicationListParent;
        public GameObject applicationPrefab;
        [SerializeField] GameObject appsLoadingText;

        [Header("Overall History")]
        [SerializeField] GameObject DatePrefab;
        [SerializeField] TextMeshProUGUI selectedDaysAppsTotalTime;
        [SerializeField] Transform daysContainerTransform;

        [Header("Dayly History")]
        [SerializeField] GameObject extraSafety;
        [SerializeField] GameObject ApplicationDaylyprefab;
        [SerializeField] TextMeshProUGUI date;
        [SerializeField] TextMeshProUGUI totalDailyTime;
        [SerializeField] TextMeshProUGUI selectedAppsTotalTime;
        [SerializeField] Transform applicationsContainerTransform;

        [SerializeField] TextMeshProUGUI timerText;

        /// <summary>
        /// Read by index in Start: 0 show settings, 1 hide settings, 2 show history, 3 hide
        /// history, 4 confirm daily reset, 5 confirm full reset, 6 refresh apps; a list with fewer
        /// than seven entries makes Start throw ArgumentOutOfRangeException.
        /// </summary>
        [Header("Buttons")]
        [SerializeField] List<ButtonsList> predefinedButtons;

        Button showApplicationsSettings;
        Button hideApplicationsSettings;
        Button showHistoryOverall;
        Button hideHistoryOverall;
        Button resetAllDataYes;
        Button resetButtonYes;
        Button RefreshApps;

        [System.Serializable]
        public class ButtonsList
        {
            public Button button;
        }


        [Header("Views")]
        [SerializeField] GraphController graphController;

        [SerializeField] UIView historyViewDaily;

        [Header("Overlay")]
        [SerializeField] TimerWindowController overlayController;

        [SerializeField] Toggle overlayToggle;

        [Header("Resume work manipulations")]
        [SerializeField] List<GameObject> viewsToClose;
        [SerializeField] UIView specialOneToClose;

        /// <summary>
        /// Timer states captured when a panel opens and written back when it closes; until the
        /// first ShowSettings or ShowHistory call they hold the enum's default value.
        /// </summary>
        TimeManager.TimerState stateBeforeShowSettings;
        TimeManager.TimerState stateBeforeHistroy;

        /// <summary>
        /// Checked by OnChangedState to ignore timer transitions; NonSerialized keeps it out of
        /// saved scene data, so it starts false on every run.
        /// </summary>
        [NonSerialized] public bool isClosingApp = false;

        /// <summary>
        /// Filled by Update every frame from today's data and returned by GetTotalHours and
        /// GetTotalMins, so callers get the values from the latest Update.
        /// </summary>
        ulong totalHours = 0;
        ulong totalMinutes = 0;
        ulong totalSeconds = 0;

        private void ChangeOverlaySetting(bool newValue)
        {
            overlayController.overlayOn = newValue;
        }

        private void Awake()
        {
            extraSafety.SetActive(true);
        }

        void OnEnable()
        {
            // OnEnable runs before Start, so the subscription exists before the buttons are wired;
            // OnDisable removes the same handler, so each enable adds exactly one subscription.
            StartCoroutine(DelayedEnable());
            timeManager.E_OnChangedState += OnChangedState;
        }

        ApplicationsSummariser applicationSummariser;

        private void Start()
        {
            showApplicationsSettings = predefinedButtons[0].button;
            hideApplicationsSettings = predefinedButtons[1].button;
            showHistoryOverall = predefinedButtons[2].button;
            hideHistoryOverall = predefinedButtons[3].button;
            resetButtonYes = predefinedButtons[4].button;
            resetAllDataYes = predefinedButtons[5].button;
            RefreshApps = predefinedButtons[6].button;

            showApplicationsSettings.onClick.AddListener(ShowSettings);
            hideApplicationsSettings.onClick.AddListener(HideSettings);
            appsLoadingText.SetActive(false);

            showHistoryOverall.onClick.AddListener(ShowHistory);
            hideHistoryOverall.onClick.AddListener(HideHistory);

            resetAllDataYes.onClick.AddListener(ResetAllData);
            resetButtonYes.onClick.AddListener(ResetDailyData);

            overlayToggle.onValueChanged.AddListener(ChangeOverlaySetting);
        }

        void OnDisable()
        {
            timeManager.E_OnChangedState -= OnChangedState;
        }

        IEnumerator DelayedEnable()
        {
            // Looked up before the two waits; SpawnRoughtDetailedInfo repeats the lookup if this
            // is still null when a day is opened.
            applicationSummariser = FindFirstObjectByType<ApplicationsSummariser>();

            // Each yield return 0 waits one frame, so the timer is set to Started two frames after
            // enabling, and again on every re-enable.
            yield return 0;
            yield return 0;

            StartTimer();
        }

        private void Update()
        {
            timeManager.GetDailyData().GetTotalTime(out totalHours, out totalMinutes, out totalSeconds);
            // D2 pads to at least two digits: 5 h 3 min 9 s shows 05:03:09, while 123 hours shows
            // 123 without being cut.
            timerText.text = totalHours.ToString("D2") + ":" + totalMinutes.ToString("D2") + ":" + totalSeconds.ToString("D2");
        }

        void OnChangedState(TimeManager.TimerState oldState, TimeManager.TimerState newState)
        {
            // While the flag is set no transition closes menus; any transition other than the two
            // below is ignored as well.
            if (isClosingApp) return;

            //from idle to running
            if (newState == TimeManager.TimerState.Started && oldState == TimeManager.TimerState.Paused)
            {
                CloseAllMenuesAndResizeWindow();
            }
            //from not usable to usable
            else if (newState == TimeManager.TimerState.RunningUsableAppSelected && oldState == TimeManager.TimerState.RunningNotUsableAppSelected)
            {
                CloseAllMenuesAndResizeWindow();
            }
        }

        void OnApplicationQuit()
        {
            // Destroyed Unity objects compare as false here, so components already torn down
            // during quit are skipped.
            if (timeManager)
                timeManager.isClosingApp = true;

            if (overlayController)
                overlayController.isClosingApp = true;
        }

        public ulong GetTotalHours()
        {
            return totalHours;
        }

        public ulong GetTotalMins()
        {
            return totalMinutes;
        }

        void CloseAllMenuesAndResizeWindow()
        {
            // Resets the overlay, deactivates every listed view, hides the special UIView without
            // its animation and shows the show-history button again.
            overlayController.Default();
            foreach (var go in viewsToClose)
                go.SetActive(false);

            specialOneToClose.InstantHide();

            showHistoryOverall.gameObject.SetActive(true);
        }

        public void StartTimer()
        {
            timeManager.timerState = TimeManager.TimerState.Started;
        }

        public void PauseTimer()
        {
            timeManager.timerState = TimeManager.TimerState.Paused;
        }

        /// <summary>
        /// Save and Load touch the same three stores in the same order: today's data, the
        /// application list and the idle time kept as input cooldown.
        /// </summary>
        void Save()
        {
            weldeviaDailySaver.SaveTodayDataToDB();
            weldeviaSettingsSaver.SaveApplicationsList();
            weldeviaSettingsSaver.SaveInputColdown(timeManager.GetIdleTime());
        }

        void Load()
        {
            weldeviaDailySaver.LoadDataFromDB();
            weldeviaSettingsSaver.LoadSavedApplications();
            weldeviaSettingsSaver.LoadInputColdown();
        }

        public void ResetDailyData()
        {
            // Stops the timer and clears the time detected so far; clearing the history name list
            // lets SpawnHistory add every day again.
            timeManager.timerState = TimeManager.TimerState.Stoppped;
            timeManager.ResetDetectedTime();
            spawnedHistoryChildrensNames.Clear();
        }

        public void CloseGame()
        {
            // The flags are set before Application.Quit, which does nothing in the Editor;
            // OnApplicationQuit sets the same flags again when the player really quits.
            if (timeManager)
                timeManager.isClosingApp = true;

            if (overlayController)
                overlayController.isClosingApp = true;

            Application.Quit();
        }

        public void ResetAllData()
        {
            // If any step throws, the warning is logged and the exception rethrown, so
            // Application.Quit is skipped while earlier steps, such as deleted files, stay done.
            try
            {
                timeManager.timerState = TimeManager.TimerState.Stoppped;
                timeManager.ResetDetectedTime();

                // Deletes the files behind todaySaver, dbNameSaver and settingsSaver; the
                // preventSavingOnDisable flags below are set before quitting, which disables these
                // components.
                weldeviaDailySaver.todaySaver.DeleteFile(true);
                weldeviaDailySaver.dbNameSaver.DeleteFile(true);

                weldeviaSettingsSaver.settingsSaver.DeleteFile(true);
                // Clearing both name lists makes later spawns treat every app and every day as
                // new.
                spawnedApplicationsChildrensNames.Clear();
                spawnedHistoryChildrensNames.Clear();
                weldeviaDailySaver.preventSavingOnDisable = true;
                weldeviaSettingsSaver.preventSavingOnDisable = true;
                timeManager.isClosingApp = true;
                overlayController.isClosingApp = true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("UIDisplayManager Crashed In ResetAllData " + e.Message);
                throw;
            }
            Application.Quit();
        }

        public void OnCogMenuOpened()
        {
            // Setting isOn raises onValueChanged only when the value changes, and then
            // ChangeOverlaySetting writes that same value back, so syncing has no other effect.
            overlayToggle.isOn = overlayController.overlayOn;
        }

        #region Applications_Settings

        void ShowSettings()
        {
            showApplicationsSettings.gameObject.SetActive(false);
            // The active application is set to the literal JaldeDex before the state is captured;
            // HideSettings restores that state and saves the application list.
            timeManager.currentlyActiveApplication = "JaldeDex";
            stateBeforeShowSettings = timeManager.timerState;

            OnSettingsOppened();
        }
        void HideSettings()
        {
            timeManager.timerState = stateBeforeShowSettings;

            weldeviaSettingsSaver.SaveApplicationsList();
            showApplicationsSettings.gameObject.SetActive(true);
        }

        #endregion


        #region History

        void ShowHistory()
        {
            timeManager.currentlyActiveApplication = "JaldeDex";
            stateBeforeHistroy = timeManager.timerState;

            OnHistoryOppened();
        }

        void HideHistory()
        {
            // Runs TimeManager.Update once immediately, outside the frame loop, right after the
            // saved state is restored.
            timeManager.timerState = stateBeforeHistroy;
            timeManager.Update();
        }

        //This is shown so that user can check info for current day
        public void ShowHistoryDetailed(SavableDailyData actualDayData)
        {
            // Moves the Doozy graph to the node named History_Dayly before its rows are filled.
            graphController.GoToNodeByName("History_Dayly");
            OnDayOppened(actualDayData);
        }

        #endregion







        #region Applications_Settings

        public void OnSettingsOppened()
        {
            // The list is refreshed first so that SpawnApps reads the updated GetAllAppsList.
            timeManager.UpdateAppsList();

            StartCoroutine(SpawnApps());
        }

        /// <summary>
        /// Names already spawned in the settings list; it persists between openings, so only newly
        /// found apps are instantiated, and only ResetAllData clears it.
        /// </summary>
        List<string> spawnedApplicationsChildrensNames = new List<string>();

        IEnumerator SpawnApps()
        {
            // Hide and refresh buttons stay disabled while the coroutine runs, one app per frame,
            // and come back only after both loops finish; deactivating the object midway stops the
            // coroutine and leaves them disabled.
            appsLoadingText.SetActive(true);
            hideApplicationsSettings.interactable = false;
            RefreshApps.interactable = false;

            List<TimeManager.AppNameToUse> allSpawnedApps = timeManager.GetAllAppsList();
            foreach (TimeManager.AppNameToUse appName in allSpawnedApps)
            {
                if (spawnedApplicationsChildrensNames.Contains(appName.appName) == false)
                {
                    GameObject ui_Object = Instantiate(applicationPrefab, applicationListParent);
                    ui_Object.GetComponent<ApplicationTrackerV2>().SetupActiveApplicationTracker(appName.appName, appName.isUsable);
                    spawnedApplicationsChildrensNames.Add(appName.appName);
                }
                yield return 0;
            }

            foreach (Transform child in applicationListParent.transform)
            {
                if (spawnedApplicationsChildrensNames.Contains(child.name) == false)
                {
                    Destroy(child);
                }
                yield return 0;
            }
            appsLoadingText.SetActive(false);
            hideApplicationsSettings.interactable = true;
            RefreshApps.interactable = true;
        }

        #endregion





        #region History
        ///FULL HISTROY


        public void OnHistoryOppened()
        {
            // Saving today's data first and reloading the DB makes the rebuilt list include the
            // current day's latest totals.
            weldeviaDailySaver.SaveTodayDataToDB();
            weldeviaDailySaver.LoadDataFromDB();

            // Destroy is deferred to the end of the frame, so childCount stays constant and
            // indexing by i reaches every old row.
            for (int i = 0; i < daysContainerTransform.childCount; i++)
            {
                Destroy(daysContainerTransform.GetChild(i).gameObject);
            }

            StartCoroutine(SpawnRoughtHistory());
        }

        IEnumerator SpawnRoughtHistory()
        {
            List<SavableDailyData> allSavedDays = weldeviaDailySaver.GetAllSavedDaysInDB();
            // One DatePrefab per saved day, one per frame; every opening rebuilds all rows instead
            // of checking spawned names.
            foreach (SavableDailyData day in allSavedDays)
            {
                GameObject ui_date = Instantiate(DatePrefab, daysContainerTransform);
                day.GetTotalTime(out ulong tempHours, out ulong tempMins, out ulong tempSecs);
                string niceDateToDisplay = MutateDataDayStringToUIForm(day.dateAsString);
                string date_totaltime = tempHours.ToString("D2") + ":" + tempMins.ToString("D2") + ":" + tempSecs.ToString("D2");
                ui_date.GetComponent<ApplicationDateTrackerV2>().SetupDaylyInfo(niceDateToDisplay, date_totaltime, day);
                yield return 0;
            }
        }

        /// <summary>
        /// Strips a leading date_ in any letter case and turns underscores into slashes:
        /// DATE_1_2_2023 gives 1/2/2023, and 25_11_2022 without the prefix gives 25/11/2022. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public static string MutateDataDayStringToUIForm(string totalStringInDataForm)
        {
            //date_25_11_2022
            //25/11/2022
            string returnString = totalStringInDataForm;
            if (returnString.ToLower().StartsWith("date_"))
            {
                returnString = returnString.Substring("date_".Length);
            }

            if (returnString.Contains("_"))
            {
                returnString = returnString.Replace("_", "/");
            }

            return returnString;

        }

        /// <summary>
        /// Dates already spawned by SpawnHistory; cleared by both reset methods.
        /// </summary>
        List<string> spawnedHistoryChildrensNames = new List<string>();

        /// <summary>
        /// Unlike SpawnRoughtHistory, adds only days whose dateAsString is not recorded yet and
        /// shows that raw string instead of the formatted date.
        /// </summary>
        IEnumerator SpawnHistory()
        {
            List<SavableDailyData> allSavedDays = weldeviaDailySaver.GetAllSavedDaysInDB();
            foreach (SavableDailyData day in allSavedDays)
            {
                if (spawnedHistoryChildrensNames.Contains(day.dateAsString) == false)
                {
                    GameObject ui_date = Instantiate(DatePrefab, daysContainerTransform);
                    day.GetTotalTime(out ulong tempHours, out ulong tempMins, out ulong tempSecs);
                    string date_totaltime = tempHours.ToString("D2") + ":" + tempMins.ToString("D2") + ":" + tempSecs.ToString("D2");
                    ui_date.GetComponent<ApplicationDateTrackerV2>().SetupDaylyInfo(day.dateAsString, date_totaltime, day);
                    spawnedHistoryChildrensNames.Add(day.dateAsString);
                }
                yield return 0;
            }

            ///This part not necesery, as chances that we will need to remove element is basically impossible
            foreach (Transform child in daysContainerTransform.transform)
            {
                if (spawnedHistoryChildrensNames.Contains(child.name) == false)
                {
                    Destroy(child);
                }
                yield return 0;
            }
        }

        #endregion


        //DAY INFO



        public void OnDayOppened(SavableDailyData dailyDataToShow)
        {
            // Destroy is deferred, so old rows vanish at frame end while the coroutine, which runs
            // up to its first yield at once, already adds the first new row this frame.
            for (int i = 0; i < applicationsContainerTransform.childCount; i++)
            {
                Destroy(applicationsContainerTransform.GetChild(i).gameObject);
            }

            StartCoroutine(SpawnRoughtDetailedInfo(dailyDataToShow));
        }

        IEnumerator SpawnRoughtDetailedInfo(SavableDailyData dailyDataToShow)
        {
            // Fallback for when a day is opened before DelayedEnable found the summariser; if none
            // exists, the next line throws NullReferenceException.
            if (applicationSummariser == null)
            {
                applicationSummariser = FindObjectOfType<ApplicationsSummariser>();
            }
            // The summariser gets the whole day before any row spawns; an empty app list only logs
            // a warning and spawns nothing.
            applicationSummariser.RecieveDailyData(dailyDataToShow);
            if (dailyDataToShow.AppToTimeList().Count == 0)
            {
                Debug.LogWarning("Day is empty, nothing to show, if day was full, then please investigate");
            }

            foreach (SavableAppToTimeData appData in dailyDataToShow.AppToTimeList())
            {
                GameObject ui_date = Instantiate(ApplicationDaylyprefab, applicationsContainerTransform);
                string niceDateToDisplay = MutateDataDayStringToUIForm(dailyDataToShow.dateAsString);
                string date_totaltime = appData.hours.ToString("D2") + ":" + appData.minutes.ToString("D2") + ":" + appData.seconds.ToString("D2");
                ui_date.GetComponent<ApplicationDailyTrackerV2>().SetupDailyAppInfo(appData.appName, niceDateToDisplay, date_totaltime, appData);
                // Replaces the prefab clone name with the app name.
                ui_date.name = appData.appName;

                yield return 0;
            }
        }

    }
}
