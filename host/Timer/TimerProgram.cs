/*
 * Builds the time tracker's scene from code. Start hands Build to the engine under the scene name
 * and loads it. Build makes the three asset instances first, then the tracker, UI manager, history
 * menu and saved day, and places each screen's texts and buttons under its canvas. It makes the
 * row prefabs the tracker and history menu use, then hands the same asset instances to the
 * tracker, the UIManager, the history menu and every row. Since they all hold the same objects, a
 * change made through one of them is seen by the others.
 */
using JG_Lib;
using JG_Lib.Saving;
using Timer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Ui;

namespace Host
{
    /// <summary>
    /// The tracker's first version (src/Timer): what its scene held. The tracker with its texts and
    /// app rows; the UIManager's nine buttons; the applications view (the app rows, the input
    /// cool-down and SetupMenu's process list); the history menu (days, then one day's apps); the
    /// saved day (S_DayData); the AppsToSave, ActiveAppDataSaver and SaverScriptableObject assets.
    /// </summary>
    public static class TimerProgram
    {
        public const string Scene = "Timer";

        public static void Start()
        {
            // The builder is registered under the same name that the next line loads.
            Engine.RegisterScene(Scene, Build);
            Engine.LoadScene(Scene);
        }

        static void Build()
        {
            // These three are plain instances, not loaded assets, so each run starts them empty.
            // They are made first because the rows and views below need them.
            var appsToSave = ScriptableObject.CreateInstance<AppsToSave>();
            var activeApps = ScriptableObject.CreateInstance<ActiveAppDataSaver>();
            var savedApps = ScriptableObject.CreateInstance<SaverScriptableObject>();

            // Without an EventSystem and input module, no button or toggle in the scene would
            // receive clicks.
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            // A null parent makes these root objects.
            var tracker = Add<RunningApplicationsTracker>("RunningApplicationsTracker", null);
            var ui = Add<UIManager>("UIManager", null);
            var history = Add<HistoryMenu>("HistoryMenu", null);
            history.tag = "HistoryMenu";
            // The saved day gets a Custom StringGuid with a fixed identifier, not one generated
            // per object.
            Engine.SetField(Add<S_DayData>("DayData", null), "key", new StringGuid { idType = StringGuid.IDType.Custom, uniqueIdentifier = "DayData" });

            // The main screen: status, timer, the app in front, and the buttons.
            var main = Add<Canvas>("MainCanvas", null).transform;
            var status = Text("StatusText", main);
            // The colour image is a child of the status text, not of the canvas.
            Add<Image>("StatusColor", status.transform);
            // Engine.SetField fills fields by name, so each string must match a field name on the
            // target component exactly.
            Engine.SetField(tracker, "timerStatusText", status);
            Engine.SetField(tracker, "timerText", Text("TimerText", main));
            Engine.SetField(tracker, "currentAppText", Text("CurrentAppText", main));
            // Each pair is a UIManager field and the name of the button object made for it. That
            // is eight buttons here; hideApplications sits in the applications view instead.
            foreach (var (field, name) in new[] { ("saveData", "SaveButton"), ("loadData", "LoadButton"), ("resetData", "ResetDataButton"),
                         ("startButton", "StartButton"), ("pauseButton", "PauseButton"), ("resetButton", "ResetButton"),
                         ("showApplications_Settings", "ShowApplicationsButton"), ("showHistory", "ShowHistoryButton") })
                Engine.SetField(ui, field, Button(name, main));

            // The applications view: a row per app, the input cool-down, SetupMenu's process list.
            var appsView = Add<Canvas>("ApplicationsView", null);
            appsView.gameObject.AddComponent<CanvasGroup>();
            Engine.SetField(ui, "hideApplications", Button("HideApplicationsButton", appsView.transform));
            tracker.applicationListParent = Obj("ApplicationsList", appsView.transform).transform;
            // AppRow is built once as a prefab, and its toggle already points at appsToSave.
            tracker.applicationPrefab = AppRow(appsToSave);
            // The cool-down's input field and button are children of its own object. The field
            // also holds the tracker.
            var coldown = Add<inputFieldTransition>("InputColdown", appsView.transform);
            Engine.SetField(coldown, "inputField", Input("ColdownInput", coldown.transform));
            Engine.SetField(coldown, "button", Button("SetColdownButton", coldown.transform));
            Engine.SetField(coldown, "runningApplicationsTracker", tracker);
            var setup = Add<SetupMenu>("SetupMenu", appsView.transform);
            setup.toggleContainer = Obj("ProcessList", setup.transform).transform;
            // SetupMenu's toggles go into ProcessList, under the SetupMenu object.
            setup.processTogglePrefab = ProcessToggle();

            // History: the days, then one day's apps.
            var days = Add<Canvas>("HistoryDays", history.transform);
            days.gameObject.AddComponent<CanvasGroup>();
            // The days list starts hidden.
            days.gameObject.SetActive(false);
            Engine.SetField(history, "MainMenu", days);
            Engine.SetField(history, "selectedDaysAppsTotalTime", Text("SelectedDaysTime", days.transform));
            Engine.SetField(history, "daysContainerTransform", Obj("DaysList", days.transform).transform);
            Engine.SetField(history, "quitHistoryMenuButton", Button("QuitHistoryButton", days.transform));
            // The single-day view is a second canvas under the history menu, so the history menu
            // holds both canvases.
            var day = Add<Canvas>("HistoryDay", history.transform);
            day.gameObject.AddComponent<CanvasGroup>();
            // The single-day view also starts hidden.
            day.gameObject.SetActive(false);
            Engine.SetField(history, "DetailedMenu", day);
            Engine.SetField(history, "date", Text("DayDate", day.transform));
            Engine.SetField(history, "totalDailyTime", Text("DayTotalTime", day.transform));
            Engine.SetField(history, "selectedAppsTotalTime", Text("SelectedAppsTime", day.transform));
            Engine.SetField(history, "applicationsContainer", Obj("DayAppsList", day.transform).transform);
            Engine.SetField(history, "backToOverallHistoryMenuButton", Button("BackToHistoryButton", day.transform));
            // Both history row prefabs receive the same savedApps instance as the history menu.
            Engine.SetField(history, "DatePrefab", DayRow(savedApps));
            Engine.SetField(history, "ApplicationDayInfo", DayAppRow(savedApps));
            history.SavedApps = savedApps;
            // The history menu gets a reference back to the UIManager, and the UIManager gets the
            // history menu at 223.
            Engine.SetField(history, "uIManager", ui);

            // The tracker and the UIManager are handed the same three asset instances made at the
            // top of Build.
            tracker.appsToSave = appsToSave;
            tracker.appsToSaveTime = activeApps;
            tracker.scriptableSaves = savedApps;
            Engine.SetField(ui, "applicationsView", appsView);
            ui.CoreApplicationBrain = tracker;
            ui.historyMenu = history;
            ui.appsToSave = appsToSave;
            ui.activeAppsData = activeApps;
            ui.savedAppsData = savedApps;
        }

        /// <summary>An app row: the toggle ticks the app in AppsToSave.</summary>
        static GameObject AppRow(AppsToSave appsToSave)
        {
            // The toggle sits on the row object itself, next to the ApplicationTracker.
            var app = Row<ApplicationTracker>("AppRow", out var toggle);
            Engine.SetField(app, "toggleToTrack", toggle);
            Engine.SetField(app, "applicationNameToTrack", Text("AppName", app.transform));
            Engine.SetField(app, "applications", appsToSave);
            return app.gameObject;
        }

        /// <summary>A history row: the toggle selects the day, Open opens it.</summary>
        static GameObject DayRow(SaverScriptableObject savedApps)
        {
            // DateHolder's fields are public, so they are set directly rather than through
            // Engine.SetField.
            var day = Row<DateHolder>("DayRow", out var toggle);
            day.SavedApps = savedApps;
            day.dayToggle = toggle;
            day.dayDateValue = Text("Date", day.transform);
            day.timeTotal = Text("Total", day.transform);
            day.dayButton = Button("Open", day.transform);
            return day.gameObject;
        }

        /// <summary>A row of one day's apps: the toggle selects the app.</summary>
        static GameObject DayAppRow(SaverScriptableObject savedApps)
        {
            var app = Row<ApplicationSavedTracker>("DayAppRow", out var toggle);
            // SavedApps here is set by name, while the other fields of this row are set directly.
            Engine.SetField(app, "SavedApps", savedApps);
            app.trackApp = toggle;
            app.applicationNameToTrack = Text("AppName", app.transform);
            app.timerText = Text("AppTime", app.transform);
            return app.gameObject;
        }

        /// <summary>SetupMenu's row: a toggle with a legacy Text label.</summary>
        static Toggle ProcessToggle()
        {
            // Unlike the other rows, this is made without Ui.Row, and the Toggle component itself
            // is returned rather than a GameObject.
            var toggle = Engine.CreatePrefab("ProcessToggle").AddComponent<Toggle>();
            Add<Text>("Label", toggle.transform);
            return toggle;
        }
    }
}
