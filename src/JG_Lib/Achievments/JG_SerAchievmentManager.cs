/*
 * Converts between the runtime achievement list and a plain array of ID, unlock flag and progress,
 * which the manager saves under one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Achievments {
    [Serializable]
    public class JG_SerAchievmentManager {
        public JG_SerAchievment[] Achievements;

        /// <summary>
        /// Overlays saved state onto the existing list by matching IDs, checking every pair.
        /// Entries that exist only in the save are ignored, list entries missing from the save keep
        /// their values, and if an ID repeats in the save the last match wins.
        /// </summary>
        public static void ReadSerAchievementsManager(ref List<JG_Achievement> achievements, JG_SerAchievmentManager serializedAchievements) {

            if (serializedAchievements == null) return;
            for (int i = 0; i < achievements.Count(); i++) {// Im goint thourgh each prefab-list-achievments
                for (int j = 0; j < serializedAchievements.Achievements.Length; j++) {
                    if (achievements[i].AchievementID == serializedAchievements.Achievements[j].AchievementID) {
                        achievements[i].UnlockedStatus = serializedAchievements.Achievements[j].UnlockedStatus;
                        achievements[i].ProgressCurrent = serializedAchievements.Achievements[j].ProgressCurrent;
                    }
                }
            }
        }

        /// <summary>
        /// Makes one entry per achievement, in list order.
        /// </summary>
        public static JG_SerAchievmentManager GetSerAchievmentsManager(List<JG_Achievement> achievements) {
            JG_SerAchievmentManager Serachievments = new JG_SerAchievmentManager();
            Serachievments.Achievements = new JG_SerAchievment[achievements.Count];
            for (int i = 0; i < achievements.Count(); i++) {
                JG_SerAchievment serAch = new JG_SerAchievment(achievements[i].AchievementID, achievements[i].UnlockedStatus, achievements[i].ProgressCurrent);
                Serachievments.Achievements[i] = serAch;
            }
            return Serachievments;
        }
    }
}
