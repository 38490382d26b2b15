// Stand-in for Steamworks.NET (SteamAPI, SteamUserStats, SteamRemoteStorage), which talks to the
// running Steam client. Here the user's achievements and cloud files are kept on this machine, in
// the folder "Steam" under Application.persistentDataPath: achievements.json (each achievement's
// API name and whether it is achieved, written by StoreStats) and remote/<file> (FileWrite). An
// achievement is known to the app once it has been set or cleared. Until Init, every call fails as
// Steam's do. Only the members that JG_SteamController calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool s_initialized;

        internal static string Folder => Path.Combine(Application.persistentDataPath, "Steam");

        /// <summary>Connects to the (local) Steam store and reads the user's stats.</summary>
        public static bool Init()
        {
            Directory.CreateDirectory(Folder);
            SteamUserStats.Load();
            s_initialized = true;
            return true;
        }

        public static void Shutdown() => s_initialized = false;
    }

    public static class SteamUserStats
    {
        static Dictionary<string, bool> s_achieved = new Dictionary<string, bool>();

        static string FilePath => Path.Combine(SteamAPI.Folder, "achievements.json");

        internal static void Load()
        {
            s_achieved = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, bool>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, bool>()
                : new Dictionary<string, bool>();
        }

        public static uint GetNumAchievements() => SteamAPI.s_initialized ? (uint)s_achieved.Count : 0;

        public static string GetAchievementName(uint iAchievement) =>
            SteamAPI.s_initialized && iAchievement < s_achieved.Count ? s_achieved.Keys.ElementAt((int)iAchievement) : "";

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return SteamAPI.s_initialized && s_achieved.TryGetValue(pchName, out pbAchieved);
        }

        /// <summary>Changes the achievement in memory; StoreStats keeps it.</summary>
        public static bool SetAchievement(string pchName) => Set(pchName, true);

        public static bool ClearAchievement(string pchName) => Set(pchName, false);

        static bool Set(string name, bool achieved)
        {
            if (!SteamAPI.s_initialized || string.IsNullOrEmpty(name)) return false;
            s_achieved[name] = achieved;
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.s_initialized) return false;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_achieved, Formatting.Indented));
            return true;
        }
    }

    public static class SteamRemoteStorage
    {
        /// <summary>Writes the first cubData bytes of pvData to the user's cloud file pchFile.</summary>
        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            if (!SteamAPI.s_initialized || string.IsNullOrEmpty(pchFile) || pvData == null) return false;
            var folder = Path.Combine(SteamAPI.Folder, "remote");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, pchFile), pvData.Take(cubData).ToArray());
            return true;
        }
    }
}
