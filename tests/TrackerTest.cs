using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Host;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests of the time trackers. The desktop stand-in (stubs/user32) reads this test's state file
    /// (USER32_STATE, set for the native library); StartApp starts a process to put in front.
    /// </summary>
    public abstract class TrackerTest : EngineTest
    {
        [DllImport("libc")] static extern int setenv(string name, string value, int overwrite);

        protected readonly string StatePath;
        Process m_app;

        protected TrackerTest()
        {
            StatePath = Path.Combine(DataPath, "user32.state");
            setenv("USER32_STATE", StatePath, 1);
        }

        /// <summary>A running app named "sleep".</summary>
        protected Process StartApp() => m_app = Process.Start(new ProcessStartInfo("sleep", "600") { UseShellExecute = false });

        protected void Desktop(string state) => File.WriteAllText(StatePath, state);

        protected string DesktopValue(string key) =>
            File.ReadAllLines(StatePath).Select(l => l.Split('=', 2)).First(p => p[0] == key)[1];

        protected static void Do(params string[] commands)
        {
            foreach (var c in commands)
            {
                var output = Commands.Execute(c);
                Assert.True(output == null, c + ": " + output);
            }
        }

        protected static string Text(string name) => GameObject.Find(name).GetComponent<TMP_Text>().text;

        protected static string Text(Transform row, string child) => row.Find(child).GetComponent<TMP_Text>().text;

        public override void Dispose()
        {
            if (m_app != null) { m_app.Kill(); m_app.Dispose(); }
            base.Dispose();
        }
    }
}
