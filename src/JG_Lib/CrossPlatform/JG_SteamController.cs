using JG_Lib.Utility;
using Steamworks;
using UnityEngine;

namespace JG_Lib.CrossPlatform {
    /// <summary>
    /// The Steam backend: the Resources prefab "JG_SteamController" that JG_CrossPlatformController
    /// creates. Achievements go through SteamUserStats (stored at once), saves through
    /// SteamRemoteStorage.
    /// </summary>
    public class JG_SteamController : MonoBehaviour, ICrossPlatformController {

        [Header("Read Only")]
        [SerializeField] CrossPlatformState state;

        public CrossPlatformState GetState => state;

        public void Initialzie(System.Action onCompleted) {
            state = SteamAPI.Init() ? CrossPlatformState.Initialzied : CrossPlatformState.InitializationError;
            onCompleted?.Invoke();
        }

        public void DeInitialize() {
            if (state == CrossPlatformState.Initialzied) SteamAPI.Shutdown();
            state = CrossPlatformState.NotInitialized;
        }

        public void UnlockAchievement(string achievement) {
            SteamUserStats.SetAchievement(achievement);
            SteamUserStats.StoreStats();
        }

        public void LockAchievement(string achievement) {
            SteamUserStats.ClearAchievement(achievement);
            SteamUserStats.StoreStats();
        }

        /// <summary>
        /// Every achievement that Steam knows for the app, by API name, and whether it is unlocked.
        /// </summary>
        public StringBoolKeyValuePair GetAchievementsInPlatform() {
            var result = new StringBoolKeyValuePair();
            uint count = SteamUserStats.GetNumAchievements();
            for (uint i = 0; i < count; i++) {
                string name = SteamUserStats.GetAchievementName(i);
                if (SteamUserStats.GetAchievement(name, out bool achieved)) result[name] = achieved;
            }
            return result;
        }

        public void SaveTextToCloud(string fileName, string txt, byte[] bytes) {
            SteamRemoteStorage.FileWrite(fileName, bytes, bytes.Length);
        }
    }
}
