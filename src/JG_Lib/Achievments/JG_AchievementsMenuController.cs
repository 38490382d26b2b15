/*
 * Builds the achievements menu from the manager's runtime list. Every achievement gets one element
 * under the all list, and each unlocked one gets a second element under the acquired list.
 * Clicking any element shows its title, icon and description in a shared detail panel. The build
 * runs through a delayed call on each enable, and the panel then starts on the first achievement.
 */
using System.Collections.Generic;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using JG_Lib.Utility;

namespace JG_Lib.Achievments {
    public class JG_AchievementsMenuController : MonoBehaviour {

        [SerializeField] JG_AchievementElement achievmentUIPrefab;

        [SerializeField] Transform allAchievmentsParent;
        [SerializeField] Transform aquiredAchievmentsParent;

        [SerializeField] Button allAchievmentsButton;
        [SerializeField] Image iconImage;
        [SerializeField] RTLTextMeshPro titleText;
        [SerializeField] RTLTextMeshPro descriptionText;


        [Header("Read Only")]
        [SerializeField] List<JG_AchievementElement> allAchievmentsUIs = new List<JG_AchievementElement>();
        [SerializeField] List<JG_AchievementElement> aquiredAchievmentsUIs = new List<JG_AchievementElement>();

        private void OnEnable() {

            this.InvokeDelayed(1, () => {
                RefreshVisuals();
            });
        }




        void RefreshVisuals() {

            // Runs the listeners of the all-achievements button as if it were clicked, before the
            // lists are rebuilt.
            allAchievmentsButton.onClick.Invoke();

            // Old elements are removed and both lists are cleared, so enabling the menu again
            // doesn't duplicate entries.
            allAchievmentsParent.CleanChildren();
            allAchievmentsUIs.Clear();
            aquiredAchievmentsParent.CleanChildren();
            aquiredAchievmentsUIs.Clear();

            foreach (var item in JG_AchievementsManager.instance.AchievmentsListRuntime) {

                var achievmentUI = MakeUI(item, allAchievmentsParent);
                achievmentUI.E_OnAchievmentBoxClicked += OnClickedOnAchievment;
                allAchievmentsUIs.Add(achievmentUI);

                if (item.UnlockedStatus) {
                    achievmentUI = MakeUI(item, aquiredAchievmentsParent);
                    achievmentUI.E_OnAchievmentBoxClicked += OnClickedOnAchievment;
                    aquiredAchievmentsUIs.Add(achievmentUI);
                }
            }

            allAchievmentsParent.ForceReCalculateUI();
            aquiredAchievmentsParent.ForceReCalculateUI();

            if (allAchievmentsUIs.Count == 0) return;

            // With at least one achievement, the detail panel starts on the first one.
            OnClickedOnAchievment(allAchievmentsUIs[0].achievmentInst, allAchievmentsUIs[0], allAchievmentsParent);
        }

        JG_AchievementElement MakeUI(JG_Achievement achievement, Transform parent) {

            var instance = Instantiate(achievmentUIPrefab);
            // Setup runs before reparenting, and the owner it gets is the list parent, which click
            // handlers receive.
            instance.Setup(achievement, parent);

            instance.transform.SetParent(parent);
            instance.transform.localPosition = achievmentUIPrefab.transform.localPosition;
            instance.transform.localScale = achievmentUIPrefab.transform.localScale;

            return instance;
        }


        /// <summary>
        /// Fills the panel through the element's getters, which choose the locked or unlocked text
        /// and sprite by the achievement's current flag.
        /// </summary>
        void OnClickedOnAchievment(JG_Achievement achievement, JG_AchievementElement ui, Transform parent) {
            titleText.text = ui.GetTitle();
            iconImage.sprite = ui.GetIcon();
            descriptionText.text = ui.GetDescription();

        }


    }
}
