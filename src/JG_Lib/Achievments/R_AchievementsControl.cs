/*
 * An interaction reaction that applies one command to the achievement manager for the ID it holds,
 * and finishes in the same step. The progress value is used only by the two progress commands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Interaction_System;

namespace JG_Lib.Achievments {



    public class R_AchievementsControl : Reaction {

        [SerializeField] public enum Command {
            Unlock,
            SetProgress,
            AddProgress,
            Lock
        }
        [SerializeField] Command command;

        public string achievement = "";
        /// <summary>
        /// The amount added for AddProgress, or the new absolute value for SetProgress.
        /// </summary>
        public int progress = 0;

        /// <summary>
        /// Finishes without waiting a frame. isDone is set before the coroutine ends, and when no
        /// manager exists each manager call does nothing.
        /// </summary>
        protected override IEnumerator Activate() {

            // With an empty ID nothing changes, and the reaction is done.
            if (string.IsNullOrEmpty(achievement)) {
                isDone = true;
                yield break;
            }

            switch (command) {
                case Command.Unlock:
                JG_AchievementsManager.UnlockAchievement(achievement);
                break;
                case Command.SetProgress:
                JG_AchievementsManager.SetProgress(achievement, progress);
                break;
                case Command.AddProgress:
                JG_AchievementsManager.AddProgress(achievement, progress);
                break;
                case Command.Lock:
                JG_AchievementsManager.LockAchievement(achievement);
                break;
            }

            isDone = true;
            yield break;
        }

        protected override void SpecialInit() {
        }
    }
}
