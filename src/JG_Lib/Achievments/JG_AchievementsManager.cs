/*
 * Holds the runtime state of every achievement. On Awake it clones each definition from the list
 * asset and overlays the saved unlock flags and progress. The static Unlock, Lock, AddProgress and
 * SetProgress calls then find an entry by ID, change it, raise the matching game event and write
 * the whole cache to disk, and they write even when the ID is unknown. A platform bridge can
 * overwrite the unlock flags with platform data.
 */
using System.Collections.Generic;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Serialization;

namespace JG_Lib.Achievments {
    public class JG_AchievementsManager : Singleton<JG_AchievementsManager> {

        [FormerlySerializedAs("list")][SerializeField] JG_AchievementList achievementsDefinition;
        [SerializeField] SaveSystemPathFinderProfile profile;
        [FormerlySerializedAs("onAchievementUnlocked")][SerializeField] JG_GameEventAchievement E_onAchievementUnlocked;
        [FormerlySerializedAs("onAchievementChanged")][SerializeField] JG_GameEventAchievement E_onAchievementChanged;
        [SerializeField] JG_GameEventAchievement E_onAchievementLocked;

        [Header("Editor Settings")]
        [Tooltip("when the game is built, this variable is always false")]
        [SerializeField] bool resetDataBetweenPlayButtonPresses = true;

        [Header("Read Only")]
        [Tooltip("This is the list that gets saved/loaded/updated and modified at run time.")]
        [SerializeField] List<JG_Achievement> achievementsCache = new List<JG_Achievement>();

        SimpleSaver m_saver = null;

        public List<JG_Achievement> AchievmentsListRuntime => achievementsCache;

        SimpleSaver saver {
            get {
                if (m_saver == null)
                    m_saver = new SimpleSaver("AchievementsLocal", profile);
                return m_saver;
            }
        }


        protected override void Awake() {
            base.Awake();

            // Without a definition asset nothing is cloned or loaded.
            if (achievementsDefinition == null) return;

            achievementsCache = new List<JG_Achievement>();
            var list = achievementsDefinition.GetAchievementsDefinitions;
            foreach (var item in list) {
                achievementsCache.Add(item.GetClone());
            }

            // Loading after cloning means saved entries only fill IDs that have a definition;
            // other saved entries are ignored and then dropped at the next write.
            LoadFromDisk();

            Debug.Log("Finished Updating Achievements Manager By Awake");
        }

        /// <summary>
        /// The unlocked event fires only on a change from locked to unlocked, so repeated calls
        /// don't raise it again.
        /// </summary>
        public static void UnlockAchievement(string achievmentID) {

            if (instance == null) return;

            JG_Achievement ach = AchievementManagerContains(achievmentID);
            if (ach != null) {

                if (ach.UnlockedStatus == false) {
                    ach.UnlockAchievement();

                    instance.E_onAchievementUnlocked?.Raise(ach);
                }
            }

            WriteToDisk();
        }


        /// <summary>
        /// Unlike unlocking, this raises the locked event even if the achievement was already
        /// locked.
        /// </summary>
        public static void LockAchievement(string achievementID) {

            if (instance == null) return;

            JG_Achievement ach = AchievementManagerContains(achievementID);

            if (ach != null) {
                ach.LockAchievement();
                instance.E_onAchievementLocked?.Raise(ach);
            }

            WriteToDisk();
        }

        public static void AddProgress(string achievementID, int progressToAdd) {

            if (instance == null) return;

            JG_Achievement ach = AchievementManagerContains(achievementID);

            if (ach != null) {
                // Progress is added only while it is below the target. For example, target 10,
                // current 8 and add 5 give 13 (there is no clamp) and raise the changed event; for
                // a Progress achievement EvaluateProgress then unlocks it, which saves once there
                // and once more here.
                if (ach.ProgressCurrent < ach.ProgressTarget) {
                    ach.AddProgress(progressToAdd);
                    instance.E_onAchievementChanged.Raise(ach);
                    ach.EvaluateProgress();
                }
            }

            WriteToDisk();
        }

        /// <summary>
        /// There is no target check, so this can lower progress, but it never relocks an unlocked
        /// achievement.
        /// </summary>
        public static void SetProgress(string achievementID, int newProgress) {

            if (instance == null) return;

            JG_Achievement ach = AchievementManagerContains(achievementID);
            if (ach != null) {
                ach.SetProgress(newProgress);
                instance.E_onAchievementChanged.Raise(ach);
                ach.EvaluateProgress();
            }

            WriteToDisk();
        }


        /// <summary>
        /// Deletes the save file and zeroes every cached entry without raising events or writing,
        /// so the file comes back at the next write.
        /// </summary>
        public static void ResetAchievements() {

            instance.saver.DeleteFile(true);

            if (instance.achievementsCache != null) {
                foreach (var item in instance.achievementsCache) {
                    item.ProgressCurrent = 0;
                    item.UnlockedStatus = false;
                }
            }
        }

        public static void LoadFromDisk() {

            if (instance == null) return;

            JG_SerAchievmentManager serializedAchievements = instance.saver.ReadVar_T<JG_SerAchievmentManager>("AchievmentsMan");
            if (serializedAchievements != null) {
                JG_SerAchievmentManager.ReadSerAchievementsManager(ref instance.achievementsCache, serializedAchievements);
            }
        }

        /// <summary>
        /// Each write serializes the whole cache under one key.
        /// </summary>
        public static void WriteToDisk() {

            JG_SerAchievmentManager serializedAchievementsManager = JG_SerAchievmentManager.GetSerAchievmentsManager(instance.achievementsCache);
            instance.saver.WriteVar("AchievmentsMan", serializedAchievementsManager);
        }

        /// <summary>
        /// Linear search by exact ID; the first match wins if IDs repeat.
        /// </summary>
        static JG_Achievement AchievementManagerContains(string searchedID) {

            if (instance.achievementsCache.Count == 0) return null;

            foreach (var item in instance.achievementsCache) {
                if (item.AchievementID == searchedID) {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets each cached flag from the platform entry with the same ID and ignores platform keys
        /// that have no cache entry. A false flag relocks an achievement locally without raising
        /// the locked event. Saves only when the platform data has a non-zero Count.
        /// </summary>
        public void UpdateAchievementsByPlatformData(StringBoolKeyValuePair achievementsInPlatform) {

            Debug.Log("Updating Achievements By Platform");

            for (int i = 0; i < achievementsInPlatform.keys.Count; i++) {

                string idInPlatform = achievementsInPlatform.keys[i];
                JG_Achievement ach = AchievmentsListRuntime.Find(a => a.AchievementID == idInPlatform);
                if (ach != null) {

                    ach.UnlockedStatus = achievementsInPlatform[idInPlatform];
                }
            }

            //WriteToDisk the new data
            if (achievementsInPlatform.Count == 0) return;

            WriteToDisk();
        }

    }

}
