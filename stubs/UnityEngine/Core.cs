// Stand-in for Unity's Time, Application and Debug. Time advances only through Engine.Step;
// persistentDataPath comes from UNITY_PERSISTENT_DATA_PATH.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool s_inFixed;
        internal static double s_time, s_unscaledTime, s_fixedTime;
        static float s_deltaTime, s_unscaledDeltaTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        /// <summary>
        /// Just returns deltaTime unsmoothed; Unity averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedUnscaledDeltaTime => timeScale > 0 ? fixedDeltaTime / timeScale : fixedDeltaTime;
        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static double timeAsDouble => s_inFixed ? s_fixedTime : s_time;
        public static float fixedTime => (float)s_fixedTime;
        public static float unscaledTime => (float)s_unscaledTime;
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static double realtimeSinceStartupAsDouble => s_unscaledTime;
        public static float timeSinceLevelLoad => (float)(s_time - s_levelLoadTime);
        internal static double s_levelLoadTime;
        public static bool inFixedTimeStep => s_inFixed;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_unscaledDeltaTime = dt;
            s_deltaTime = dt * timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += dt;
        }

        internal static void Reset()
        {
            s_inFixed = false;
            s_time = s_unscaledTime = s_fixedTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, PS5 = 44 }

    public static partial class Application
    {
        /// <summary>
        /// Fixed values: always playing, never the editor, always focused, and a Windows player
        /// whatever the host; Unity reports the real state.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string productName => "Game";
        public static string companyName => "DefaultCompany";
        public static string version => "1.0";
        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", companyName, productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();

        public static void Quit() => Quit(0);
        /// <summary>
        /// Ignores exitCode and never ends the process: it only sets Engine.QuitRequested once and
        /// raises quitting, while Unity shuts the player down.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            quitting?.Invoke();
        }
        /// <summary>
        /// Logs the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>
        /// Passes an empty stack trace, where Unity hands listeners the message's stack trace.
        /// </summary>
        internal static void Log(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        internal static void Reset() { quitting = null; logMessageReceived = null; targetFrameRate = -1; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the last Engine.Reset (the host's and tests' view of the console).</summary>
        internal static readonly List<string> s_errors = new List<string>();
        public static bool isDebugBuild => false;
        public static bool developerConsoleVisible { get; set; }

        static void Write(LogType type, object message, Object context)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception) s_errors.Add(text);
            if (Environment.GetEnvironmentVariable("UNITY_LOG") != "0")
                Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Log(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args), null);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
        /// <summary>
        /// Failed asserts are logged as errors, so they land in s_errors; Unity logs them with
        /// LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
        /// <summary>
        /// Break and the draw calls do nothing; Unity pauses the editor or draws lines in the Scene
        /// view.
        /// </summary>
        public static void Break() { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Unity's assertion namespace; the project imports it without calling into it.</summary>
    public static class Assert { }
}
