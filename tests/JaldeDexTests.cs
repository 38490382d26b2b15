using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Host;
using InputTrackingExample;
using JaldeDex;
using JG_Lib.Saving;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the tracker through its UI while Desktop(...) sets the foreground process and idle
    /// time it sees.
    /// </summary>
    public class JaldeDexTests : TrackerTest
    {
        /// <summary>Marks an app usable through the settings view, with the tracker's own window in front.</summary>
        void MarkUsable(string app)
        {
            Do("wait 1", "click SettingsButton", "wait 4", "click " + app, "click HideSettingsButton");
        }

        [Fact]
        public void CountsTheUsableAppInFrontUntilIdleOrPaused()
        {
            var app = StartApp();
            Programs.Start("jaldedex");
            MarkUsable("sleep");
            // Marking the app usable is not enough: until it is in front, the status stays at not
            // usable.
            Assert.Equal("RunningNotUsableAppSelected", Text("StatusText"));

            Desktop($"foreground_pid={app.Id}\n");
            Do("wait 3");
            Assert.Equal("RunningUsableAppSelected", Text("StatusText"));
            // Three seconds of waiting show as two counted, so the count lags the foreground
            // switch by one second.
            Assert.Equal("00:00:02", Text("TimerText"));
            // 60 frames make a second: a frame past it counts toward the next one.
            Do("wait 60");
            Assert.Equal("00:01:02", Text("TimerText"));

            // Reporting 400 seconds without input makes the tracker treat the user as idle even
            // though the usable app stays in front.
            Desktop($"foreground_pid={app.Id}\nidle_ms=400000\n");
            Do("wait 1");
            // Read one wait after going idle; the timer must not move from here, through idling,
            // pausing or restarting.
            var counted = Text("TimerText");
            Do("wait 3");
            Assert.Equal("RunningUsableAppButIddle", Text("StatusText"));
            Assert.Equal(counted, Text("TimerText"));

            // Nothing is in front, so starting again after the pause reports no usable app
            // selected.
            Desktop("foreground_pid=0\n");
            Do("wait 1", "click PauseButton", "wait 2");
            Assert.Equal("Paused", Text("StatusText"));
            Do("click StartButton", "wait 1");
            Assert.Equal("RunningNotUsableAppSelected", Text("StatusText"));
            Assert.Equal(counted, Text("TimerText"));
        }

        [Fact]
        public void SettingsAreSavedAndReadBackOnTheNextStart()
        {
            StartApp();
            Programs.Start("jaldedex");
            MarkUsable("sleep");
            // The overlay starts on, so this one click leaves it off for the check after
            // restarting.
            Do("click CogButton", "type ColdownInput 120", "click OverlayToggle");
            // Set on the component directly because no command moves a slider.
            GameObject.Find("VolumeSlider").GetComponent<Slider>().value = 0.25f;
            Assert.Equal("Current Coldown is: 120 sec", Text("ColdownText"));
            // Shutting down in between means the values read below can only come from what was
            // saved.
            Engine.Shutdown();

            Programs.Start("jaldedex");
            var timeManager = UnityEngine.Object.FindObjectOfType<TimeManager>();
            Assert.True(timeManager.GetAllAppsListAsDict()["sleep"].isUsable);
            Assert.Equal(120, timeManager.GetIdleTime());
            Assert.Equal(0.25f, timeManager.volumeLevel.Value);
            Assert.False(TimerWindowController.instance.overlayOn);
        }

        /// <summary>
        /// Builds one day's record; SetupDate takes day, month and year, matching keys such as
        /// date_1_2_2023.
        /// </summary>
        static SavableDailyData Day(ulong day, params SavableAppToTimeData[] apps)
        {
            var data = new SavableDailyData();
            data.SetupDate(day, 2, 2023);
            data.AppToTimeList().AddRange(apps);
            return data;
        }

        [Fact]
        public void HistoryListsTheDaysOpensADayAndSumsTheSelection()
        {
            // Both days are written straight to the default database file before the program
            // starts, so the history has to read them from disk.
            new SimpleSaver("DefaultDataBase", ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>()).WriteDataToFile(new Dictionary<string, object>
            {
                ["date_1_2_2023"] = Day(1, new SavableAppToTimeData { appName = "editor", hours = 1, minutes = 2, seconds = 3 },
                                           new SavableAppToTimeData { appName = "browser", minutes = 30, seconds = 40 }),
                ["date_2_2_2023"] = Day(2, new SavableAppToTimeData { appName = "editor", minutes = 10, seconds = 20 }),
            });
            Programs.Start("jaldedex");
            Do("wait 1", "click HistoryButton", "wait 1");
            var days = GameObject.Find("DaysList").transform.Cast<Transform>().ToList();
            // Today is always listed last; its key loses the five-character "date_" prefix and
            // underscores become slashes, e.g. date_1_2_2023 gives 1/2/2023.
            Assert.Equal(new[] { "1/2/2023", "2/2/2023", SavableDailyData.GetTodayAsString().Substring(5).Replace('_', '/') }, days.Select(d => Text(d, "Date")));
            // 01:02:03 + 00:30:40 = 01:32:43 for the first day; today has nothing counted yet.
            Assert.Equal(new[] { "01:32:43", "00:10:20", "00:00:00" }, days.Select(d => Text(d, "Total")));

            // Clicks add to the selection rather than replace it.
            Do("click 1/2/2023", "click 2/2/2023");
            // 01:32:43 + 00:10:20 = 01:43:03.
            Assert.Equal("01:43:03", Text("SelectedDaysTime"));

            Do("click Open", "wait 1");
            Assert.Equal("1/2/2023", Text("DayDate"));
            Assert.Equal("01:32:43", Text("DayTotal"));
            var apps = GameObject.Find("DayAppsList").transform.Cast<Transform>().ToList();
            Assert.Equal(new[] { "editor 01:02:03", "browser 00:30:40" }, apps.Select(a => a.name + " " + Text(a, "AppTime")));
            Do("click browser");
            Assert.Equal("00:30:40", Text("SelectedAppsTime"));
        }

        [Fact]
        public void TheDayIsSavedToTheActiveDatabaseWhichCanBeSwitchedAndReset()
        {
            var app = StartApp();
            Programs.Start("jaldedex");
            MarkUsable("sleep");
            Desktop($"foreground_pid={app.Id}\n");
            // 31 seconds leaves room for a save to land; the check only asks for more than 20
            // counted seconds.
            Do("wait 31");
            var profile = ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>();
            var saved = FileSaver.JToObject<SavableDailyData>(new SimpleSaver("DefaultDataBase", profile).ReadDataFromFile()[SavableDailyData.GetTodayAsString()]);
            Assert.Equal("sleep", saved.AppToTimeList().Single().appName);
            Assert.True(saved.AppToTimeList()[0].seconds > 20);

            Desktop("foreground_pid=0\n");
            // Switching the database and resetting today stops the tracker and zeroes the timer.
            Do("click CogButton", "type DataBaseName Work", "click ResetTodayYes");
            Assert.Equal("Datafile Name: Work", Text("DataBaseText"));
            Assert.Equal("Stoppped", Text("StatusText"));
            Assert.Equal("00:00:00", Text("TimerText"));
            Do("wait 31");
            // The active database name is kept in a file of its own, so it survives the switch.
            Assert.Equal("Work", new SimpleSaver("dataBaseNameStore", profile).ReadVar_T("activeDbName", ""));
            Assert.True(new SimpleSaver("Work", profile).HasVar(SavableDailyData.GetTodayAsString()));

            // Resetting everything asks the engine to quit and removes every database but the
            // default one.
            Do("click ResetAllYes");
            Assert.True(Engine.QuitRequested);
            Engine.Shutdown();
            Assert.Equal(new[] { "DefaultDataBase" }, Directory.GetFiles(DataPath, "*.sav").Select(Path.GetFileNameWithoutExtension));
            Assert.Empty(Directory.GetFiles(DataPath, "Work*"));
        }

        static void Pointer(string name, ExecuteEvents.EventFunction<IPointerDownHandler> down) =>
            ExecuteEvents.Execute(GameObject.Find(name), new PointerEventData(EventSystem.current), down);

        [Fact]
        public void TheBorderlessWindowMinimisesRestoresAndHandsOnDragsAndResizes()
        {
            Programs.Start("jaldedex");
            Do("wait 1");
            Assert.Equal("0x100F0000", DesktopValue("style"));
            Assert.Equal("160", DesktopValue("height"));
            Do("click SettingsButton");
            Do("wait 0.2");
            Assert.Equal("320", DesktopValue("height"));
            Do("click HideSettingsButton");

            Do("click MinimizeButton");
            Assert.Equal("minimized", DesktopValue("shown"));
            Do("click TrayRestoreButton");
            Assert.Equal("normal", DesktopValue("shown"));
            Do("click TrayMinimizeButton");
            Assert.Equal("minimized", DesktopValue("shown"));
            Do("click TrayRestoreButton");

            Do("click DragHandle");
            Assert.Equal("2", DesktopValue("drag"));
            Pointer("EdgeRight", ExecuteEvents.pointerDownHandler);
            Assert.Equal("11", DesktopValue("drag"));
            // Releasing the pointer on the edge clears the drag state.
            ExecuteEvents.Execute(GameObject.Find("EdgeRight"), new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            Assert.Equal("0", DesktopValue("drag"));
        }

        /// <summary>
        /// Only the fields set here are declared; the explicit size covers the whole record
        /// SendInput reads, and the size passed with it must match.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 40)]
        struct KeyInput
        {
            [FieldOffset(0)] public uint type;
            [FieldOffset(8)] public ushort vk;
        }

        [DllImport("User32.dll")] static extern uint SendInput(uint count, KeyInput[] inputs, int size);

        static void PressKey() => SendInput(1, new[] { new KeyInput { type = 1, vk = 0x41 } }, Marshal.SizeOf<KeyInput>());

        [Fact]
        public void TheInputExampleReadsTheLastInputAndChainsItsHooks()
        {
            Desktop("idle_ms=5000\n");
            // The 4900–6000 ms range allows for the time between setting the idle time and reading
            // it.
            Assert.InRange((DateTime.Now - new AllInputSources().GetLastInputTime()).TotalMilliseconds, 4900, 6000);

            var calls = new List<string>();
            // Declared before the lambdas so the newer hook reads the handle assigned below when
            // it passes the call on.
            nint newer = 0;
            WindowsHookHelper.HookDelegate olderHook = (code, w, l) => { calls.Add("older " + w); return 0; };
            // Hooks installed later run first; this one passes the event on, and the older one
            // ends the chain by returning 0.
            WindowsHookHelper.HookDelegate newerHook = (code, w, l) => { calls.Add("newer " + w); return WindowsHookHelper.CallNextHookEx(newer, code, w, l); };
            var older = WindowsHookHelper.SetWindowsHookEx(13, olderHook, 0, 0);
            newer = WindowsHookHelper.SetWindowsHookEx(13, newerHook, 0, 0);
            PressKey();
            Assert.Equal(new[] { "newer 256", "older 256" }, calls);
            // The pressed key moves the last input time to now; the small negative bound allows
            // for clock granularity.
            Assert.InRange((DateTime.Now - new AllInputSources().GetLastInputTime()).TotalMilliseconds, -100, 900);

            // A nonzero result means the hook was removed.
            Assert.NotEqual(0, WindowsHookHelper.UnhookWindowsHookEx(newer));
            calls.Clear();
            PressKey();
            Assert.Equal(new[] { "older 256" }, calls);
            WindowsHookHelper.UnhookWindowsHookEx(older);
            // The delegates must stay reachable while native code can still call them; otherwise
            // the collector could free them under the hooks.
            GC.KeepAlive(olderHook);
            GC.KeepAlive(newerHook);
        }
    }
}
