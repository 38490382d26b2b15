/*
 * Tests of the in-game debug console and of JG_Debugger's channel filtering. The first test drives
 * the console through host key and type commands inside the game program. The second builds a
 * debugger on its own and calls it directly. CanLog asks the static debugger whether a message on
 * a channel at a level would pass.
 */
using Host;
using JG_Lib.Utility;
using UnityEngine;
using Xunit;
using Level = JG_Lib.Utility.JG_Debugger._DebugLevel;

namespace Game.Tests
{
    public class ConsoleTests : EngineTest
    {
        static bool CanLog(string channel, Level level) => JG_Debugger.CanLog(out _, channel, level);

        [Fact]
        public void Alpha0OpensTheConsoleAndTypedCommandsSetTheDebugger()
        {
            Programs.Start("game");
            // The console output is absent from the shown scene until Alpha0 opens the console,
            // and absent again after the second press.
            Assert.DoesNotContain("ConsoleOutput", Commands.Show());

            Commands.Execute("key Alpha0");
            foreach (var command in new[] { "help", "debug_none", "debug_add_Saving", "debug_add_AI_Data", "Debug_Warning", "debug_remove_AI_Data" })
                Assert.Null(Commands.Execute("type ConsoleInput " + command));
            var shown = Commands.Show();
            Assert.Contains("debug_add_<channel>: debug a channel too", shown);
            Assert.Contains("Added Channel To Debugger Saving\n", shown);
            // The typed line is echoed as entered, capitals included, before the reply.
            Assert.Contains("Debug_Warning\nUpdated debug level to warning\n", shown);
            // After debug_none, adding Saving and AI_Data, setting the level to warning and
            // removing AI_Data, Saving passes warnings but not info, and AI_Data passes nothing.
            Assert.True(CanLog("Saving", Level.Warning));
            Assert.False(CanLog("Saving", Level.Info));
            Assert.False(CanLog("AI_Data", Level.Error));

            Commands.Execute("type ConsoleInput debug_all");
            // After debug_all, a channel with no entry of its own logs even at Info.
            Assert.True(CanLog("AI_Data", Level.Info));
            Commands.Execute("type ConsoleInput clear");
            Assert.Contains("ConsoleOutput: \n", Commands.Show());
            Commands.Execute("key Alpha0");
            Assert.DoesNotContain("ConsoleOutput", Commands.Show());
        }

        [Fact]
        public void ChannelsFilterByLevelAndDebuggablesFollowThem()
        {
            JG_Debugger debugger = null;
            GameObject panel = null;
            var logged = new System.Collections.Generic.List<string>();
            Engine.Build(() =>
            {
                debugger = new GameObject("Debugger").AddComponent<JG_Debugger>();
                panel = new GameObject("Panel");
                panel.AddComponent<_GoDebuggable>().channel = "UI";
            });
            // One frame lets the new components start before the listener is attached and the
            // channels are added.
            Engine.Step(1 / 60f);
            debugger.onLoggedMessage += logged.Add;

            debugger.AddChannel(new JG_Debugger.JG_DebuggerChannel("UI", Level.Warning));
            // The channel named All lets messages from any channel through at its level. Quiet at
            // None blocks even errors.
            debugger.AddChannel(new JG_Debugger.JG_DebuggerChannel("All", Level.Info));
            debugger.AddChannel(new JG_Debugger.JG_DebuggerChannel("Quiet", Level.None));
            JG_Debugger.LogWarning("shown", "UI");
            JG_Debugger.Log("hidden", "UI");
            JG_Debugger.Log("through All", "Other");
            JG_Debugger.LogError("never", "Quiet");
            Assert.Equal(new[] { "shown", "through All" }, logged);

            // Under the private SelectedLevel debug type, UI errors are refused until the debug
            // level is set to Error, even though the UI channel alone would pass them.
            Engine.SetField(debugger, "_debugType", JG_Debugger._DebugType.SelectedLevel);
            Assert.False(CanLog("UI", Level.Error));
            debugger.SetDebugLevel(Level.Error);
            Assert.True(CanLog("UI", Level.Error));
            // The debuggable panel on channel UI follows the level: it is hidden at Error and
            // shown again at Info.
            Assert.False(panel.activeSelf);
            debugger.SetDebugLevel(Level.Info);
            Assert.True(panel.activeSelf);
            debugger.ClearChannels();
            // With no channels left, even Default refuses errors.
            Assert.False(CanLog("Default", Level.Error));
        }
    }
}
