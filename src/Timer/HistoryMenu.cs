/*
 * Builds a history screen from the saved per-app records. Records are grouped by their date
 * string, and one date entry is spawned per date showing that day's summed time. Choosing a date
 * swaps to a detailed panel that lists each app saved under that date. Both panels are shown and
 * hidden by setting the CanvasGroup alpha and the GameObject active state together. Every five
 * seconds of counted time, Update recomputes the totals of whichever panel is active by parsing
 * the h:m:s text already shown in the spawned entries, so the sums follow the toggles the user has
 * ticked.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Timer
{
    public class HistoryMenu : MonoBehaviour
    {
        /// <summary>
        /// Source of every record listed here; this class only reads it, on each rebuild and each
        /// time a date is opened.
        /// </summary>
        public SaverScriptableObject SavedApps;
        [SerializeField]
        private UIManager uIManager;

        [Header("Prefab Settings")]
        [Header("Overall")]
        [SerializeField] private Canvas MainMenu;
        [SerializeField] private TextMeshProUGUI selectedDaysAppsTotalTime;
        [SerializeField] private Transform daysContainerTransform;
        [SerializeField] private Button quitHistoryMenuButton;

        [Header("Days")]
        [SerializeField] private Canvas DetailedMenu;
        [SerializeField] private TextMeshProUGUI date;
        [SerializeField] private TextMeshProUGUI totalDailyTime;
        [SerializeField] private TextMeshProUGUI selectedAppsTotalTime;
        [SerializeField] private Transform applicationsContainer;
        [SerializeField] private Button backToOverallHistoryMenuButton;

        [Header("Prefab Settings")]
        [SerializeField] private GameObject DatePrefab;
        [SerializeField] private GameObject ApplicationDayInfo;
        /// <summary>
        /// Maps a date string to the time strings of all records saved under it; rebuilt from
        /// scratch on every CollectDataToDictionary call.
        /// </summary>
        private Dictionary<string, List<string>> allDatesAndTime;

        private float updateCD = 5f; // Cooldown duration in seconds
        /// <summary>
        /// Counts down from updateCD; starting it at 5 means the first recompute comes one full
        /// period after start, not on the first frame.
        /// </summary>
        private float estimatedTime = 5f;

        void Start()
        {
            quitHistoryMenuButton.onClick.AddListener(HideHistory);
            backToOverallHistoryMenuButton.onClick.AddListener(HideDetailedInfo);
        }

        public void Update()
        {
            // Subtracts the fixed step once per rendered frame; with a 0.02 s fixed step the
            // countdown reaches zero after 250 frames.
            estimatedTime -= Time.fixedDeltaTime;

            if(estimatedTime <= 0)
            {
                // The two checks are independent, so if both panels were active, both totals would
                // be recomputed in the same pass.
                if (MainMenu.gameObject.activeInHierarchy)
                {
                    CalculateSummOfSelectedDays();
                }
                if(DetailedMenu.gameObject.activeInHierarchy)
                {
                    CalculateSummOfSelectedApps();
                }
                estimatedTime = updateCD;
            }
        }

        void OnOpenMenu()
        {
        }
        void OnOpenDetailedMenu()
        {
        }
        /// <summary>
        /// Shows the overview and rebuilds its date entries; ShowHistoryWithoutInitialisation does
        /// the same without the rebuild, so existing entries and their toggles keep their state.
        /// </summary>
        public void ShowHistory()
        {
            MainMenu.GetComponent<CanvasGroup>().alpha = 1f;
            MainMenu.gameObject.SetActive(true);
            InstantiateApplicationsHistory();
        }
        private void ShowHistoryWithoutInitialisation()
        {
            MainMenu.GetComponent<CanvasGroup>().alpha = 1f;
            MainMenu.gameObject.SetActive(true);
        }
        /// <summary>
        /// Besides hiding the overview, this pauses the timer; OpenDetiledMenu calls it too, so
        /// opening a date also pauses.
        /// </summary>
        public void HideHistory()
        {
            MainMenu.GetComponent<CanvasGroup>().alpha = 0f;
            MainMenu.gameObject.SetActive(false);

            uIManager.PauseTimer();
        }

        /// <summary>
        /// Old date entries are destroyed before new ones are spawned; Destroy takes effect at the
        /// end of the frame, so childCount stays the same during the loop and every child is
        /// reached.
        /// </summary>
        public void InstantiateApplicationsHistory()
        {
            if (daysContainerTransform.childCount > 0)
            {
                for (int i = 0; i < daysContainerTransform.childCount; i++)
                {
                    Destroy(daysContainerTransform.GetChild(i).gameObject);
                }
            }
            
            CollectDataToDictionary();
        }

        /// <summary>
        /// Groups each record's time under its date, then spawns one DatePrefab per distinct date.
        /// Example: records (d1, 0:40:30), (d1, 0:30:45) and (d2, 1:0:0) give two entries, d1
        /// showing 01:11:15 and d2 showing 01:00:00.
        /// </summary>
        private void CollectDataToDictionary()
        {
            allDatesAndTime = new Dictionary<string, List<string>>();

            foreach (var savedApp in SavedApps.applications)
            {
                AddEntry(allDatesAndTime, savedApp.currentDate, savedApp.timeAtApp);
            }

            foreach (var dateEntry in allDatesAndTime)
            {
                GameObject date_go = Instantiate(DatePrefab, daysContainerTransform); // Instantiate prefab
                DateHolder date_DateHolder = date_go.GetComponent<DateHolder>(); // Get DateHolder component

                string totalTime = CalculateTotalTime(dateEntry.Value); // Calculate total time

                // The GameObject is named after the date because OpenDetiledMenu finds the entry
                // by comparing this name.
                date_go.name = dateEntry.Key;
                date_DateHolder.dayDateValue.text = dateEntry.Key; // Set the date
                date_DateHolder.timeTotal.text = totalTime; // Set the total time
            }
        }

        /// <summary>
        /// Appends to the list for an existing date or starts a new one, so duplicate times under
        /// the same date are all kept and all summed.
        /// </summary>
        private void AddEntry(Dictionary<string, List<string>> dictionary, string date, string time)
        {
            if (dictionary.ContainsKey(date))
            {
                dictionary[date].Add(time); // Append time to existing list
            }
            else
            {
                dictionary[date] = new List<string> { time }; // Create a new list for the key with one value
            }
        }

        /// <summary>
        /// Adds the hour, minute and second parts separately, then carries seconds into minutes and
        /// minutes into hours. A string without exactly three integer parts is skipped, so an empty
        /// list gives 00:00:00.
        /// </summary>
        private string CalculateTotalTime(List<string> timeStrings)
        {
            int totalHours = 0, totalMinutes = 0, totalSeconds = 0;
            foreach (var time in timeStrings)
            {
                string[] parts = time.Split(':');
                if (parts.Length == 3 && int.TryParse(parts[0], out int hours) && int.TryParse(parts[1], out int minutes) && int.TryParse(parts[2], out int seconds))
                {
                    totalHours += hours;
                    totalMinutes += minutes;
                    totalSeconds += seconds;
                }
            }
            // Adjust for minutes and seconds overflow
            totalMinutes += totalSeconds / 60;
            totalSeconds %= 60;
            totalHours += totalMinutes / 60;
            totalMinutes %= 60;
            // D2 pads each part to at least two digits, so 5:3:9 prints as 05:03:09; hours above
            // 99 print with more digits.
            return $"{totalHours:D2}:{totalMinutes:D2}:{totalSeconds:D2}";
        }

        /// <summary>
        /// Totals the day entries whose toggle is on by parsing the text that
        /// CollectDataToDictionary wrote into each entry, then carries the parts over the same way
        /// as CalculateTotalTime.
        /// </summary>
        private void CalculateSummOfSelectedDays()
        {
            long totalHours = 0, totalMinutes = 0, totalSeconds = 0;

            foreach (Transform daysContainer in daysContainerTransform)
            {
                DateHolder daysContainedDateHolder = daysContainer.GetComponent<DateHolder>();

                if (daysContainedDateHolder.dayToggle.isOn)
                {
                    string[] parts = daysContainedDateHolder.timeTotal.text.Split(':');
                    if (parts.Length == 3 &&
                        int.TryParse(parts[0], out int hours) &&
                        int.TryParse(parts[1], out int minutes) &&
                        int.TryParse(parts[2], out int seconds))
                    {
                        totalHours += hours;
                        totalMinutes += minutes;
                        totalSeconds += seconds;
                    }
                }
            }
            totalMinutes +=totalSeconds/60;
            totalSeconds %= 60;
            totalHours += totalMinutes / 60;
            totalMinutes %= 60;

            // No padding here, unlike CalculateTotalTime: 1 h 5 min 3 s shows as 1:5:3.
            selectedDaysAppsTotalTime.text = totalHours.ToString() + ":" + totalMinutes.ToString() + ":" + totalSeconds.ToString();
        }


        /// <summary>
        /// Pauses through HideHistory. If a date entry named dateToOpen exists, it spawns one
        /// detail row for each saved record with that date, then shows the detailed panel. The
        /// label is set and the panel shown even when no entry matches.
        /// </summary>
        public void OpenDetiledMenu(string dateToOpen)
        {
            HideHistory();

            foreach (Transform date in daysContainerTransform)
            {
                if(date.name == dateToOpen)
                {
                    foreach (var savedApp in SavedApps.applications)
                    {
                        if (savedApp.currentDate == dateToOpen)
                        {
                            GameObject application_go = Instantiate(ApplicationDayInfo, applicationsContainer); // Instantiate prefab
                            ApplicationSavedTracker application_tracker = application_go.GetComponent<ApplicationSavedTracker>(); // Get ApplicationSavedTracker component
                            // Each row gets the app name, its saved time string and the date;
                            // CalculateSummOfSelectedApps later reads the row's toggle and time
                            // text.
                            application_tracker.Setup(savedApp.activeAppName, savedApp.timeAtApp,savedApp.currentDate);
                        }
                    }
                }
            }

            // Here date is the header text field; the Transform of the same name exists only
            // inside the loop above.
            date.text = dateToOpen;
            DetailedMenu.GetComponent<CanvasGroup>().alpha = 1f;
            DetailedMenu.gameObject.SetActive(true);

            //Активация страницы с детализированной информацией
        }

        /// <summary>
        /// Destroys all detail rows so the next OpenDetiledMenu starts with an empty list, then
        /// returns to the overview without rebuilding it.
        /// </summary>
        private void HideDetailedInfo()
        {
            foreach (Transform appInfo in applicationsContainer)
            {
                Destroy(appInfo.gameObject);
            }
            DetailedMenu.GetComponent<CanvasGroup>().alpha = 0f;
            DetailedMenu.gameObject.SetActive(false);

            ShowHistoryWithoutInitialisation();
        }

        /// <summary>
        /// Keeps two sums in one pass over the detail rows: the daily total counts every row, and
        /// the selected total counts only rows whose trackApp toggle is on. Example: rows 0:50:40
        /// (on) and 0:20:30 (off) give a daily total of 1:11:10 and a selected total of 0:50:40.
        /// </summary>
        private void CalculateSummOfSelectedApps()
        {
            long totalSelectedHours = 0, totalSelectedMinutes = 0, totalSelectedSeconds = 0;
            long totalDailyHours = 0, totalDailyMinutes = 0, totalDailySeconds = 0;

            foreach (Transform appInfoContainer in applicationsContainer)
            {
                ApplicationSavedTracker appInfoTrack = appInfoContainer.GetComponent<ApplicationSavedTracker>();
                
            
                if(appInfoTrack.trackApp.isOn)
                {
                    string[] parts = appInfoTrack.timerText.text.Split(':');
                    if (parts.Length == 3 &&
                        int.TryParse(parts[0], out int hours) &&
                        int.TryParse(parts[1], out int minutes) &&
                        int.TryParse(parts[2], out int seconds))
                    {
                        totalSelectedHours += hours;
                        totalSelectedMinutes += minutes;
                        totalSelectedSeconds += seconds;
                    }
                }

                // The same time text is parsed again, regardless of the toggle, for the daily
                // total.
                string[] ally = appInfoTrack.timerText.text.Split(':');
                if (ally.Length == 3 &&
                        int.TryParse(ally[0], out int dhours) &&
                        int.TryParse(ally[1], out int dminutes) &&
                        int.TryParse(ally[2], out int dseconds))
                {
                    totalDailyHours += dhours;
                    totalDailyMinutes += dminutes;
                    totalDailySeconds += dseconds;
                }
            }

            totalSelectedMinutes += totalSelectedSeconds / 60;
            totalSelectedSeconds %= 60;
            totalSelectedHours += totalSelectedMinutes / 60;
            totalSelectedMinutes %= 60;

            totalDailyMinutes += totalDailySeconds / 60;
            totalDailySeconds %= 60;
            totalDailyHours += totalDailyMinutes / 60;
            totalDailyMinutes %= 60;

            totalDailyTime.text = totalDailyHours.ToString() + ":" + totalDailyMinutes.ToString() + ":" + totalDailySeconds.ToString();
            selectedAppsTotalTime.text = totalSelectedHours.ToString() + ":" + totalSelectedMinutes.ToString() + ":" + totalSelectedSeconds.ToString();
        }

        /// <summary>
        /// Destroys every date entry without rebuilding; the next ShowHistory fills the container
        /// again.
        /// </summary>
        public void ResetHistoryMembers()
        {
            for (int i = 0; i < daysContainerTransform.childCount; i++)
            {
                Destroy(daysContainerTransform.GetChild(i).gameObject);
            }
        }
    }
}
