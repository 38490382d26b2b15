/*
 * Mirrors achievement changes between the local manager and the active platform. When the
 * controller finishes initializing, the platform's unlock flags are pulled into the manager. After
 * that, unlock and lock events push each change to the platform and refresh the stored platform
 * snapshot. Progress-change events are received but do nothing.
 */
using JG_Lib.Achievments;
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.CrossPlatform {
    [RequireComponent(typeof(JG_CrossPlatformController))]
    public class JG_BridgeAchievments : MonoBehaviour {

        [SerializeField] JG_GameEventAchievement onAchievementChanged;
        [SerializeField] JG_GameEventAchievement onAchievementUnlocked;
        [SerializeField] JG_GameEventAchievement onAchievementLocked;

        [Header("Read Only")]
        [SerializeField] StringBoolKeyValuePair achievementsInPlatform = new StringBoolKeyValuePair();

        JG_CrossPlatformController controller;

        void Awake() {
            controller = GetComponent<JG_CrossPlatformController>();
            // Subscribing in Awake means any initialization that finishes before this runs is not
            // seen.
            controller.onInitialized += OnCompletedInitilization;
        }

        void OnEnable() {

            onAchievementChanged.Connect(OnAchievementUpdated, 1);
            onAchievementUnlocked.Connect(OnAchievementUnlocked, 1);
            onAchievementLocked.Connect(OnAchievementLocked, 1);

        }

        void OnDisable() {

            onAchievementChanged.Disconnect(OnAchievementUpdated);
            onAchievementUnlocked.Disconnect(OnAchievementUnlocked);
            onAchievementLocked.Disconnect(OnAchievementLocked);
        }

        private void OnDestroy() {

            if (controller) {

                controller.onInitialized -= OnCompletedInitilization;
            }
        }

        void OnCompletedInitilization(ICrossPlatformController platform) {

            // The callback also fires after a failed start, so the state is checked before
            // platform data is read.
            if (controller.IsInitialized == false) return;


            achievementsInPlatform = platform.GetAchievementsInPlatform();

            if (JG_AchievementsManager.instance) {
                JG_AchievementsManager.instance.UpdateAchievementsByPlatformData(achievementsInPlatform);
            }
        }

        /// <summary>
        /// Ignored until the platform is initialized. Unlocks before that are kept only locally,
        /// and the pull at initialization then sets each matching local flag to the platform's
        /// value.
        /// </summary>
        void OnAchievementUnlocked(JG_Achievement achievement) {

            if (!controller.IsInitialized) return;

            if (achievement == null) return;

            controller.GetActivePlatform.UnlockAchievement(achievement.AchievementID);

            // The snapshot is refreshed after each push, so the Read Only field shows the
            // platform's view.
            achievementsInPlatform = controller.GetActivePlatform.GetAchievementsInPlatform();
        }
        void OnAchievementUpdated(JG_Achievement achievement) {
        }

        void OnAchievementLocked(JG_Achievement achievement) {

            if (!controller.IsInitialized) return;
            if (achievement == null) return;

            controller.GetActivePlatform.LockAchievement(achievement.AchievementID);

            achievementsInPlatform = controller.GetActivePlatform.GetAchievementsInPlatform();
        }

    }
}
