/*
 * Connects the main window's buttons to the tracker. Each button sets
 * RunningApplicationsTracker.timerStatus directly and switches which of the start and pause
 * buttons can be clicked. Opening the applications view or the history forces Paused. Save and
 * load forward to the tracker's PlayerPrefs methods. The tracker reads timerStatus in its fixed
 * update, so a change takes effect on the next fixed step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

namespace Timer
{
    public class UIManager : MonoBehaviour
    {
        [Header("Buttons")]
        [Header("Top Row Buttons")]
        [SerializeField] Button saveData, loadData, resetData;
        [Header("Middle Row Buttons")]
        [SerializeField] Button startButton, pauseButton, resetButton;
        [Header("Bottom Row Buttons")]
        [SerializeField] Button showApplications_Settings, hideApplications, showHistory;
        [Header("Views")]
        [SerializeField] private Canvas applicationsView;

        public RunningApplicationsTracker CoreApplicationBrain;
        public HistoryMenu historyMenu;
        public AppsToSave appsToSave;
        public ActiveAppDataSaver activeAppsData;
        public SaverScriptableObject savedAppsData;


        private void Start()
        {
            // Starts in Stoppped regardless of the value set on the tracker.
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Stoppped;
            startButton.onClick.AddListener(StartTimer);
            pauseButton.onClick.AddListener(PauseTimer);
            resetButton.onClick.AddListener(ResetTimer);
            saveData.onClick.AddListener(Save);
            loadData.onClick.AddListener(Load);
            showApplications_Settings.onClick.AddListener(ShowApplications);
            hideApplications.onClick.AddListener(HideApplications);
            showHistory.onClick.AddListener(ShowHistory);
            resetData.onClick.AddListener(ResetData);
            // Hides the applications view at launch; it also sets button interactability, which
            // the next line repeats for pause.
            HideApplications();
            pauseButton.interactable = false;
        }
        public void StartTimer()
        {
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Started;
            startButton.interactable = false;
            pauseButton.interactable = true;
        }
        public void PauseTimer()
        {
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Paused;
            startButton.interactable = true;
            pauseButton.interactable = false;
        }
        public void ResetTimer()
        {
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Stoppped;
            // Drops all session timers; dated records are kept.
            activeAppsData.values = new ActiveAppDataSaver.AppTimerPair[0];
            startButton.interactable = true;
            pauseButton.interactable = false;
        }
        void Save()
        {
            CoreApplicationBrain.SaveDuringTheDayProgress();    
        }
        void Load()
        {
            CoreApplicationBrain.LoadDuringTheDayProgress();
        }
        public void Quit()
        {
            Application.Quit();
        }
        public void ShowApplications()
        {
            applicationsView.GetComponent<CanvasGroup>().alpha = 1f;
            applicationsView.gameObject.SetActive(true);

            // HideApplications does not change the status, so after closing this view the timer
            // stays paused until Start is pressed.
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Paused;
            startButton.interactable = false;
            pauseButton.interactable = true;
        }
        public void HideApplications()
        {
            applicationsView.GetComponent<CanvasGroup>().alpha = 0f;
            applicationsView.gameObject.SetActive(false);

            startButton.interactable = true;
            pauseButton.interactable = false;
        }

        public void ShowHistory()
        {
            // Pauses before the history is built, so timers stop while it is open.
            CoreApplicationBrain.timerStatus = RunningApplicationsTracker.TimerStatus.Paused;
            historyMenu.ShowHistory();
            startButton.interactable = false;
            pauseButton.interactable = true;
        }

        /// <summary>
        /// Empties the session timers and the dated records and destroys the rows. It then respawns
        /// rows from the current name list, merges in newly running processes, and resets the
        /// timer. Names merged after the rows are spawned get no row until InitializeApplicationsUI
        /// runs again.
        /// </summary>
        public void ResetData()
        {
            activeAppsData.values = new ActiveAppDataSaver.AppTimerPair[0];
            
            // Currently saved apps are deleted
            Array.Resize(ref savedAppsData.applications, 0);
            CoreApplicationBrain.ResetSessionMembers();
            CoreApplicationBrain.InitializeApplicationsUI();
            CoreApplicationBrain.InitialiseApplicationsList();
            ResetTimer();
        }
    }
}
