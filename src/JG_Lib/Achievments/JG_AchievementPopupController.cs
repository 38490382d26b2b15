/*
 * Shows a popup for a while each time an achievement unlock or progress-change event fires. Each
 * event starts its own coroutine, so several popups can sit under the shared parent at once. The
 * coroutine builds the popup, fades it in if it has a fader, waits the display time, fades it out
 * and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.UI; 

namespace JG_Lib.Achievments {

    public class JG_AchievementPopupController : MonoBehaviour {

        [SerializeField] JG_GameEventAchievement onUnlocked;
        [SerializeField] JG_GameEventAchievement onChanged;
        [SerializeField] JG_AchievementPopup popupPrefab;
        [SerializeField] Transform popupsHead;

        /// <summary>
        /// Seconds the popup stays up between the end of its fade-in and the start of its fade-out.
        /// </summary>
        [SerializeField] float displayDur = 4;

        private void OnEnable() {

            onUnlocked.Connect(OnAchievmentUnlocked);
            // Progress changes use the same handler as unlocks; it shows the locked image and
            // text while the achievement is locked.
            onChanged.Connect(OnAchievmentUnlocked);
        }

        private void OnDisable() {

            onUnlocked.Disconnect(OnAchievmentUnlocked);
            onChanged.Disconnect(OnAchievmentUnlocked);
        }

        public virtual IEnumerator DisplayAchievement(Achievments.JG_Achievement achievement) {

            if (this.transform == null || popupPrefab == null) yield break;

            // The popup is made without a parent and then moved under popupsHead, and SetParent
            // keeps world placement by default, so scale and local position are set again
            // afterwards.
            var instance = Instantiate(popupPrefab);
            instance.transform.SetParent(popupsHead);
            instance.transform.localScale = popupPrefab.transform.localScale;
            instance.transform.localPosition = Vector3.zero;

            popupsHead.ForceReCalculateUI();
            instance.transform.ForceReCalculateUI();

            bool unlocked = achievement.UnlockedStatus;
            instance.Setup(unlocked ? achievement.UnlockedImage : achievement.LockedImage, achievement.Title,
                unlocked ? achievement.Description : achievement.LockedDescription);

            if (achievement.AchievementType == Achievments.AchievementTypes.Progress) {
                instance.SetProgress(achievement.ProgressCurrent, achievement.ProgressTarget);
            }
   
            CutSceneFader fader = instance.GetComponentInChildren<CutSceneFader>();

            if (fader) {

                fader.FadeOut(true);
                fader.FadeIn(false);

                // Waits one frame at a time while the fader runs, and the null check ends the wait
                // if the fader object is destroyed meanwhile.
                while (fader && fader.IsFading()) {

                    yield return 0;
                }

            }

            yield return new WaitForSeconds(displayDur);

            if (fader) {

                fader.FadeOut(false);

                while (fader && fader.IsFading()) {

                    yield return 0;
                }

            }

            // The parent's layout is recalculated again once this popup is gone.
            Destroy(instance.gameObject);


            popupsHead.ForceReCalculateUI();
        }

        

 

        void OnAchievmentUnlocked(Achievments.JG_Achievement achievement) {

            StartCoroutine(DisplayAchievement(achievement));
        }
    }
}
