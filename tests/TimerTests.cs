/*
 * Drives a time-tracking program through a test host. StartApp gives a process whose Id is set as
 * the foreground process, Programs.Start opens the timer, and Do runs scripted waits, clicks and
 * typing. The tests read UI text and colours by object name and inspect the
 * RunningApplicationsTracker found in the scene. Because counting uses real elapsed time,
 * RealSecond sleeps the thread for just over a second between engine waits. The last test saves,
 * shuts down and restarts the program to check what is kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Host;
using JG_Lib.Saving;
using Timer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tracker's first version: its timers are stopwatches, so the tests let real time pass.</summary>
    public class TimerTests : TrackerTest
    {
        /// <summary>
        /// Looked up on each access, because a test restarts the program and the tracker object is
        /// then a new one.
        /// </summary>
        RunningApplicationsTracker Tracker => Object.FindObjectOfType<RunningApplicationsTracker>();

        static Color StatusColor => GameObject.Find("StatusColor").GetComponent<Image>().color;

        /// <summary>Ticks the app in the applications view, then starts timing.</summary>
        void TickAndStart(string app)
        {
            // Waits 1 s before and 2 s after opening the applications view, clicks the app's entry
            // by name, closes the view, then starts.
            Do("wait 1", "click ShowApplicationsButton", "wait 2", "click " + app, "click HideApplicationsButton", "click StartButton");
        }

        static void RealSecond()
        {
            Do("wait 0.1");
            // Sleeping 1.1 s, not 1.0 s, ensures at least one full real second has passed when the
            // app next reads its time.
            Thread.Sleep(1100);
            Do("wait 0.1");
        }

        [Fact]
        public void TimesTheTickedAppInFrontWhileStarted()
        {
            var app = StartApp();
            Programs.Start("timer");
            Do("wait 0.1");
            Assert.Equal("Stoppped", Text("StatusText"));
            Assert.Equal(Color.gray, StatusColor);
            TickAndStart("sleep");
            // Once started, but before the ticked app is in front, the status colour is red.
            Assert.Equal(Color.red, StatusColor);

            // With the started process in front, one real second later both the on-screen timer
            // and the saved record for "sleep" show one second.
            Desktop($"foreground_pid={app.Id}\n");
            RealSecond();
            Assert.Equal("Started", Text("StatusText"));
            // The on-screen timer spaces its fields as "h : m : s", while the saved record uses
            // "h:m:s" without padding.
            Assert.Equal("0 : 0 : 1", Text("TimerText"));
            Assert.Equal("sleep", Text("CurrentAppText"));
            Assert.Equal("0:0:1", Tracker.scriptableSaves.applications.Single(a => a.activeAppName == "sleep").timeAtApp);

            // Pausing keeps the count at one second through another real second, and the status
            // shows cyan.
            Do("click PauseButton");
            RealSecond();
            Assert.Equal("Paused", Text("StatusText"));
            Assert.Equal(Color.cyan, StatusColor);
            Assert.Equal("0 : 0 : 1", Text("TimerText"));

            // Reset stops and zeroes the timer and empties appsToSaveTime, while the saved "sleep"
            // record stays.
            Do("click ResetButton", "wait 0.1");
            Assert.Equal("Stoppped", Text("StatusText"));
            Assert.Equal("0 : 0 : 0", Text("TimerText"));
            Assert.Empty(Tracker.appsToSaveTime.values);
            Assert.Single(Tracker.scriptableSaves.applications);
        }

        [Fact]
        public void TheAppListsShowEachRunningProcess()
        {
            StartApp();
            Programs.Start("timer");
            Do("wait 1", "click ShowApplicationsButton", "wait 2");
            // Opening the applications view makes it fully visible (alpha 1), and the status reads
            // Paused.
            Assert.Equal(1f, GameObject.Find("ApplicationsView").GetComponent<CanvasGroup>().alpha);
            Assert.Equal("Paused", Text("StatusText"));
            var rows = GameObject.Find("ApplicationsList").transform.Cast<Transform>().Select(t => t.name).ToList();
            // ApplicationsList has one row per appsToSave entry, named by appString and in the
            // same order.
            Assert.Equal(Tracker.appsToSave.pairs.Select(p => p.appString), rows);
            Assert.Contains("sleep", rows);
            Assert.Contains("sleep", GameObject.Find("ProcessList").GetComponentsInChildren<Text>().Select(t => t.text));

            Do("click sleep");
            // Clicking the row ticks the app: its boolValue becomes true.
            Assert.True(Tracker.appsToSave.pairs.Single(p => p.appString == "sleep").boolValue);
            // A ticked process keeps its tick through the list's refresh every 5 s.
            IEnumerable<Toggle> sleepToggles() => GameObject.Find("ProcessList").GetComponentsInChildren<Toggle>().Where(t => t.GetComponentInChildren<Text>().text == "sleep");
            // The toggles are switched on directly, and the 6 s wait then covers one refresh. At
            // least one "sleep" toggle must still be on after it.
            foreach (var toggle in sleepToggles()) toggle.isOn = true;
            Do("wait 6");
            Assert.Contains(sleepToggles(), t => t.isOn);
            Do("click HideApplicationsButton");
            // GameObject.Find returns null for an inactive or missing object, so the view is
            // hidden or gone.
            Assert.Null(GameObject.Find("ApplicationsView"));
        }

        static SaverScriptableObject.SavedData Record(string date, string app, string time) =>
            new SaverScriptableObject.SavedData { currentDate = date, activeAppName = app, timeAtApp = time };

        [Fact]
        public void HistoryListsTheSavedDaysOpensADayAndSumsTheSelection()
        {
            Programs.Start("timer");
            // Records are placed straight into the save object. Dates are strings, and times are
            // "h:m:s".
            Tracker.scriptableSaves.applications = new[]
            {
                Record("1/2/2023", "editor", "1:2:3"), Record("1/2/2023", "browser", "0:30:40"), Record("2/2/2023", "editor", "0:10:20"),
            };
            Do("wait 1", "click ShowHistoryButton", "wait 1");
            var days = GameObject.Find("DaysList").transform.Cast<Transform>().ToList();
            // Per-day totals: 1:2:3 + 0:30:40 = 1:32:43, shown padded as 01:32:43. The second day
            // has only 0:10:20, shown as 00:10:20.
            Assert.Equal(new[] { "1/2/2023 01:32:43", "2/2/2023 00:10:20" }, days.Select(d => d.name + " " + Text(d, "Total")));
            Do("click 1/2/2023", "click 2/2/2023", "wait 5");
            // With both days selected, 1:32:43 + 0:10:20 = 1:43:03, shown unpadded as 1:43:3 after
            // the 5 s wait.
            Assert.Equal("1:43:3", Text("SelectedDaysTime"));

            Do("click Open", "wait 1");
            Assert.Equal("1/2/2023", Text("DayDate"));
            var apps = GameObject.Find("DayAppsList").transform.Cast<Transform>().ToList();
            // Open shows the first day: its date and its two apps, in record order.
            Assert.Equal(new[] { "editor 1:2:3", "browser 0:30:40" }, apps.Select(a => Text(a, "AppName") + " " + Text(a, "AppTime")));
            apps[1].GetComponent<Toggle>().isOn = true;
            Do("wait 5");
            // Only the browser toggle is on, so the selection is 0:30:40, while the day total
            // stays at 1:32:43.
            Assert.Equal("0:30:40", Text("SelectedAppsTime"));
            Assert.Equal("1:32:43", Text("DayTotalTime"));

            Do("click BackToHistoryButton", "wait 1", "click Open", "wait 1");
            // Reopening the day still lists two rows, so rows are not added on top of the earlier
            // ones.
            Assert.Equal(2, GameObject.Find("DayAppsList").transform.childCount);

            // ResetDataButton clears the records, and the reopened history has no days.
            Do("click BackToHistoryButton", "click ResetDataButton", "click ShowHistoryButton", "wait 1");
            Assert.Empty(GameObject.Find("DaysList").transform.Cast<Transform>());
        }

        [Fact]
        public void TheDaysProgressTheCoolDownTheDayAndTheAppDataAreSaved()
        {
            var app = StartApp();
            Programs.Start("timer");
            TickAndStart("sleep");
            Desktop($"foreground_pid={app.Id}\n");
            RealSecond();
            // Saves the app data and sets the cooldown to 12, then a scene save is written under
            // "TimerDay".
            Do("click SaveButton", "click ShowApplicationsButton", "type ColdownInput 12", "click SetColdownButton");
            new SimpleSaver("TimerDay", ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>()).CollectAndWriteData<SceneSavable>();
            // After shutdown, the restart keeps only what was written.
            Engine.Shutdown();

            Programs.Start("timer");
            // The cooldown of 12 came back into idlingTreshold, but applications stay empty until
            // Load.
            Assert.Equal(12f, Engine.GetField(Tracker, "idlingTreshold"));
            Assert.Empty(Tracker.scriptableSaves.applications);
            Do("click LoadButton");
            Assert.Equal("0:0:1", Tracker.scriptableSaves.applications.Single(a => a.activeAppName == "sleep").timeAtApp);
            // DayData holds the save's day and year as strings, compared here with today's.
            var day = new SimpleSaver("TimerDay", ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>()).ReadVar_T<System.Collections.Generic.Dictionary<string, string>>("DayData", null);
            Assert.Equal(System.DateTime.Now.Day.ToString(), day["day"]);
            Assert.Equal(System.DateTime.Now.Year.ToString(), day["year"]);

            var serializer = new GameObject("DataSerializer").AddComponent<DataSerializer>();
            serializer.SaveApplicationData("sleep", true);
            serializer.SaveApplicationData("bash", false);
            // Each SaveApplicationData call appends "name:bool;" to the ApplicationData
            // preference, in call order.
            Assert.Equal("sleep:True;bash:False;", PlayerPrefs.GetString("ApplicationData"));
        }
    }
}
