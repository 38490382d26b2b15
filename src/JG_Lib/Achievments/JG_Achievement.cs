using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Achievments {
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
