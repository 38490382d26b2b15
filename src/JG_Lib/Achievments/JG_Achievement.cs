using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Achievments {
    /// <summary>
    /// One achievement: its definition (ID, type, texts, images, progress target) and its state
    /// (unlock flag, progress). The manager keeps clones of the list's definitions and changes
    /// those; a Progress achievement unlocks through the manager once its progress reaches the
    /// target.
    /// </summary>
    [Serializable]
    public class JG_Achievement {
        public string AchievementID;
        public AchievementTypes AchievementType;
        public string Title;
        [TextArea] public string Description;
        [TextArea] public string LockedDescription;
        public Sprite LockedImage;
        public Sprite UnlockedImage;
        public int ProgressTarget;

        [Header("Read Only")]
        public bool UnlockedStatus;
        public int ProgressCurrent;

        public JG_Achievement GetClone() {
            return (JG_Achievement)MemberwiseClone();
        }

        public void UnlockAchievement() {
            UnlockedStatus = true;
        }

        public void LockAchievement() {
            UnlockedStatus = false;
        }

        public void AddProgress(int progressToAdd) {
            ProgressCurrent += progressToAdd;
        }

        public void SetProgress(int newProgress) {
            ProgressCurrent = newProgress;
        }

        /// <summary>
        /// A Progress achievement whose progress reached its target is unlocked through the
        /// manager, which raises the unlock event when it was locked and saves.
        /// </summary>
        public void EvaluateProgress() {
            if (AchievementType != AchievementTypes.Progress) return;
            if (ProgressCurrent < ProgressTarget) return;
            JG_AchievementsManager.UnlockAchievement(AchievementID);
        }
    }

    /// <summary>
    /// The saved form of one achievement: ID, unlock flag and progress only. Titles, texts and
    /// images come from the definitions.
    /// </summary>
    [Serializable]
    public class JG_SerAchievment {
        public string AchievementID;
        public bool UnlockedStatus;
        public int ProgressCurrent;
        public JG_SerAchievment(string achievementID, bool unlockedStatus, int progressCurrent) {
            AchievementID = achievementID;
            UnlockedStatus = unlockedStatus;
            ProgressCurrent = progressCurrent;
        }
    }

    /// <summary>
    /// An asset listing the achievement definitions. The manager clones each entry into its runtime
    /// cache in Awake.
    /// </summary>
    [CreateAssetMenu(fileName = "AchievementList", menuName = "JG_Lib/Achievments/Achievement List")]
    public class JG_AchievementList : ScriptableObject {
        public string AchievementsListID = "AchievementsList";
        [SerializeField] List<JG_Achievement> Achievements = new List<JG_Achievement>();
        public List<JG_Achievement> GetAchievementsDefinitions => Achievements;

    }

}
