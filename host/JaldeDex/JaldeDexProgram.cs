/*
 * Builds the time tracker's scene: Start registers Build under the scene name and loads it. Build
 * makes the managers and savers at the scene root, the main view with its buttons, drag handle and
 * resize edges, the window tray, and four UIViews (settings, history, day, cog) under the canvas.
 * Graph nodes list which views each node shows and hides, and buttons move between them by node
 * name, often with a window call. The last part hands the texts, lists, row prefabs and buttons
 * made above to the time manager, the two savers and UIDisplayManager, which share one path
 * profile and one volume asset.
 */
using System.Collections.Generic;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using JaldeDex;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Ui;

namespace Host
{
    /// <summary>
    /// The time tracker (src/JaldeDex): what its scene held. The managers and savers; the main view
    /// (timer, status, start/pause, window buttons, drag handle and resize edges); the settings,
    /// history, day and cog views (Doozy UIViews, moved between by the graph); the row prefabs.
    /// </summary>
    public static class JaldeDexProgram
    {
        public const string Scene = "JaldeDex";

        public static void Start()
        {
            Engine.RegisterScene(Scene, Build);
            Engine.LoadScene(Scene);
        }

        static void Build()
        {
            // One path profile, shared by both savers below.
            var profile = ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>();
            // The volume asset starts at 1; the cog slider starts from it and writes back to it,
            // and the time manager reads the same asset.
            var volume = ScriptableObject.CreateInstance<Var_float>();
            volume.Value = 1f;

            // The EventSystem with a StandaloneInputModule is what lets the buttons, toggles and
            // the drag EventTrigger receive pointer input.
            new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            // The managers are made first so the button callbacks below can capture them.
            var timeManager = Add<TimeManager>("TimeManager", null);
            var display = Add<UIDisplayManager>("UIDisplayManager", null);
            var window = Add<TimerWindowController>("TimerWindowController", null);
            var settingsSaver = Add<JaldeDexSettingsSaver>("SettingsSaver", null);
            var dailySaver = Add<WeldeviaDailySaver>("DailySaver", null);
            var graph = Add<GraphController>("Graph", null);
            var canvas = Add<Canvas>("Canvas", null).transform;

            // The main view: always shown.
            var main = Obj("MainView", canvas).transform;
            var timerText = Text("TimerText", main, "00:00:00");
            var status = Text("StatusText", main);
            Button("StartButton", main, display.StartTimer);
            Button("PauseButton", main, display.PauseTimer);
            // The returned button is kept for UIDisplayManager's predefinedButtons list; a click
            // goes to the Settings node, then calls the window's Settings.
            var showSettings = Button("SettingsButton", main, () => { graph.GoToNodeByName("Settings"); window.Settings(); });
            var showHistory = Button("HistoryButton", main, () => { graph.GoToNodeByName("History"); window.History(); });
            Button("CogButton", main, () => { graph.GoToNodeByName("Cog"); display.OnCogMenuOpened(); });
            Button("MinimizeButton", main, window.Minimaze);
            Button("CloseButton", main, display.CloseGame);
            // Pointer down on the handle starts dragging the window and pointer up ends it.
            var drag = Add<EventTrigger>("DragHandle", main);
            drag.triggers.Add(Trigger(EventTrigger.EventTriggerType.PointerDown, window.StartDraggingWindow));
            drag.triggers.Add(Trigger(EventTrigger.EventTriggerType.PointerUp, window.FinishDraggingWindow));
            // Three resizers: the right edge, the bottom edge and the bottom-right corner.
            Add<CustomWindowResizer>("EdgeRight", main).resizeDirection = CustomWindowResizer.ResizeDirection.Right;
            Add<CustomWindowResizer>("EdgeBottom", main).resizeDirection = CustomWindowResizer.ResizeDirection.Bottom;
            Add<CustomWindowResizer>("CornerBottomRight", main).resizeDirection = CustomWindowResizer.ResizeDirection.BottomRight;
            // Handed to UIDisplayManager as its extraSafety object.
            var extraSafety = Obj("ExtraSafety", main, false);

            var tray = Add<WindowTrayManager>("WindowTray", null);
            // The tray's minimize button gets no listener here; it goes to the tray's
            // minimizeButton field, while the restore button calls RestoreWindow.
            Engine.SetField(tray, "minimizeButton", Button("TrayMinimizeButton", tray.transform));
            Button("TrayRestoreButton", tray.transform, tray.RestoreWindow);

            // Settings: one row per app.
            var settingsView = View("SettingsView", canvas);
            var appsList = Obj("AppsList", settingsView.transform).transform;
            var appsLoading = Text("AppsLoadingText", settingsView.transform, "Loading apps...").gameObject;
            var hideSettings = Button("HideSettingsButton", settingsView.transform, () => { graph.GoToNodeByName("Main"); window.Default(); });
            // No listener is added here; the button goes into predefinedButtons.
            var refreshApps = Button("RefreshAppsButton", settingsView.transform);

            // History: one row per saved day, with the sum of the selected days.
            var historyView = View("HistoryView", canvas);
            var daysList = Obj("DaysList", historyView.transform).transform;
            var selectedDays = Text("SelectedDaysTime", historyView.transform, "00:00:00");
            // The selected-days text is shared: DaysSummariser holds it, and it is also
            // UIDisplayManager's selectedDaysAppsTotalTime.
            Engine.SetField(historyView.gameObject.AddComponent<DaysSummariser>(), "SelectedDaysOverallTime", selectedDays);
            var hideHistory = Button("HideHistoryButton", historyView.transform, () => { graph.GoToNodeByName("Main"); window.Default(); });

            // One day: one row per app, with the sum of the selected apps.
            var dayView = View("DayView", canvas);
            var dayAppsList = Obj("DayAppsList", dayView.transform).transform;
            var dayDate = Text("DayDate", dayView.transform);
            var dayTotal = Text("DayTotal", dayView.transform);
            var selectedApps = Text("SelectedAppsTime", dayView.transform, "00:00:00");
            // The summariser's three texts are the same objects UIDisplayManager gets as date,
            // totalDailyTime and selectedAppsTime.
            var summariser = dayView.gameObject.AddComponent<ApplicationsSummariser>();
            Engine.SetField(summariser, "dateText", dayDate);
            Engine.SetField(summariser, "totalDayTimeTime", dayTotal);
            Engine.SetField(summariser, "selectedAppsTime", selectedApps);
            // Goes back to the History node, which shows the history view and hides the other
            // three.
            Button("BackToHistoryButton", dayView.transform, () => graph.GoToNodeByName("History"));

            // The cog menu: overlay, volume, database, idle cool-down and the resets.
            var cogView = View("CogView", canvas);
            var overlay = Toggle("OverlayToggle", cogView.transform);
            var volumeSlider = Add<Slider>("VolumeSlider", cogView.transform);
            volumeSlider.value = volume.Value;
            // Each slider change is written into the shared volume asset.
            volumeSlider.onValueChanged.AddListener(v => volume.Value = v);
            var renamer = Add<DataBaseRenamer>("DataBaseRenamer", cogView.transform);
            Engine.SetField(renamer, "inputField", Input("DataBaseName", renamer.transform));
            // The renamer works with the daily saver, and the cool-down setup below with the
            // settings saver and the time manager.
            Engine.SetField(renamer, "saver", dailySaver);
            Engine.SetField(renamer, "notificatioText", Text("DataBaseText", renamer.transform));
            var coldown = Add<NewColdownSetup>("NewColdownSetup", cogView.transform);
            Engine.SetField(coldown, "inputField", Input("ColdownInput", coldown.transform));
            Engine.SetField(coldown, "saver", settingsSaver);
            Engine.SetField(coldown, "timeManager", timeManager);
            Engine.SetField(coldown, "notificatioText", Text("ColdownText", coldown.transform));
            // The two reset buttons get no listener here; both go into predefinedButtons.
            var resetToday = Button("ResetTodayYes", cogView.transform);
            var resetAll = Button("ResetAllYes", cogView.transform);
            Button("CloseCogButton", cogView.transform, () => graph.GoToNodeByName("Main"));

            // Main shows no view and hides all four; Settings, History and Cog each show one view
            // and hide the other three; History_Dayly shows the day view and hides only the
            // history view. These names must match the strings passed to GoToNodeByName above.
            graph.Nodes.Add(Node("Main", new UIView[0], settingsView, historyView, dayView, cogView));
            graph.Nodes.Add(Node("Settings", new[] { settingsView }, historyView, dayView, cogView));
            graph.Nodes.Add(Node("History", new[] { historyView }, settingsView, dayView, cogView));
            graph.Nodes.Add(Node("History_Dayly", new[] { dayView }, historyView));
            graph.Nodes.Add(Node("Cog", new[] { cogView }, settingsView, historyView, dayView));

            // The time manager gets directMode false and the main view's status text.
            Engine.SetField(timeManager, "directMode", false);
            Engine.SetField(timeManager, "status", status);
            timeManager.volumeLevel = volume;

            Engine.SetField(settingsSaver, "profile", profile);
            Engine.SetField(settingsSaver, "timeManager", timeManager);
            Engine.SetField(dailySaver, "profile", profile);
            Engine.SetField(dailySaver, "timeManager", timeManager);

            Engine.SetField(display, "timeManager", timeManager);
            Engine.SetField(display, "weldeviaDailySaver", dailySaver);
            Engine.SetField(display, "weldeviaSettingsSaver", settingsSaver);
            display.applicationListParent = appsList;
            // AppRow, DayRow and DayAppRow each build one row object, which UIDisplayManager takes
            // as its prefab.
            display.applicationPrefab = AppRow();
            Engine.SetField(display, "appsLoadingText", appsLoading);
            Engine.SetField(display, "DatePrefab", DayRow());
            Engine.SetField(display, "selectedDaysAppsTotalTime", selectedDays);
            Engine.SetField(display, "daysContainerTransform", daysList);
            Engine.SetField(display, "extraSafety", extraSafety);
            Engine.SetField(display, "ApplicationDaylyprefab", DayAppRow());
            Engine.SetField(display, "date", dayDate);
            Engine.SetField(display, "totalDailyTime", dayTotal);
            Engine.SetField(display, "selectedAppsTotalTime", selectedApps);
            Engine.SetField(display, "applicationsContainerTransform", dayAppsList);
            Engine.SetField(display, "timerText", timerText);
            var buttons = new List<UIDisplayManager.ButtonsList>();
            // Seven buttons, in this order, each wrapped in its own ButtonsList entry.
            foreach (var b in new[] { showSettings, hideSettings, showHistory, hideHistory, resetToday, resetAll, refreshApps })
                buttons.Add(new UIDisplayManager.ButtonsList { button = b });
            Engine.SetField(display, "predefinedButtons", buttons);
            Engine.SetField(display, "graphController", graph);
            Engine.SetField(display, "historyViewDaily", dayView);
            Engine.SetField(display, "overlayController", window);
            Engine.SetField(display, "overlayToggle", overlay);
            // The settings, history and day views are listed as views to close; the cog view is
            // passed on its own as specialOneToClose.
            Engine.SetField(display, "viewsToClose", new List<GameObject> { settingsView.gameObject, historyView.gameObject, dayView.gameObject });
            Engine.SetField(display, "specialOneToClose", cogView);
        }

        /// <summary>A settings row: the toggle marks the app usable.</summary>
        static GameObject AppRow()
        {
            // The toggle from Row goes to doesApplicationTracked and the AppName text to
            // applicationNameToTrack.
            var app = Row<ApplicationTrackerV2>("AppRow", out var toggle);
            Engine.SetField(app, "doesApplicationTracked", toggle);
            Engine.SetField(app, "applicationNameToTrack", Text("AppName", app.transform));
            return app.gameObject;
        }

        /// <summary>A history row: the toggle selects the day, Open opens it.</summary>
        static GameObject DayRow()
        {
            var day = Row<ApplicationDateTrackerV2>("DayRow", out var toggle);
            // The toggle and the Open button are separate: the toggle is dayToggle, and Open is
            // the day's dayButton.
            day.dayToggle = toggle;
            day.dayDateValue = Text("Date", day.transform);
            day.timeTotal = Text("Total", day.transform);
            day.dayButton = Button("Open", day.transform);
            return day.gameObject;
        }

        /// <summary>A row of one day's apps: the toggle selects the app.</summary>
        static GameObject DayAppRow()
        {
            var app = Row<ApplicationDailyTrackerV2>("DayAppRow", out var toggle);
            app.trackApp = toggle;
            app.applicationNameToTrack = Text("AppName", app.transform);
            app.timerText = Text("AppTime", app.transform);
            return app.gameObject;
        }

        /// <summary>
        /// A view is made with Obj's third argument false, then given a UIView.
        /// </summary>
        static UIView View(string name, Transform parent) => Obj(name, parent, false).AddComponent<UIView>();

        /// <summary>
        /// Copies show and hide into new lists; show may be empty, as it is for Main.
        /// </summary>
        static GraphController.NodeViews Node(string name, UIView[] show, params UIView[] hide) =>
            new GraphController.NodeViews { NodeName = name, ShowViews = new List<UIView>(show), HideViews = new List<UIView>(hide) };

        static EventTrigger.Entry Trigger(EventTrigger.EventTriggerType id, UnityEngine.Events.UnityAction call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            // The listener ignores the event data and calls the parameterless action, so plain
            // methods such as StartDraggingWindow can be used.
            entry.callback.AddListener(_ => call());
            return entry;
        }
    }
}
