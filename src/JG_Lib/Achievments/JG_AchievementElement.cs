/*
 * A clickable list entry for one achievement. Setup copies the achievement's sprites and title
 * into the view and stores the achievement, and a button click raises an event carrying the
 * achievement, this element and the owner transform. The getters read the stored achievement's
 * unlock flag on every call, so Setup must run before them.
 */
using System;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JG_Lib.Achievments {
    public class JG_AchievementElement : MonoBehaviour {

        [SerializeField] GameObject lockedGO;
        [SerializeField] GameObject unlockedGO;

        [SerializeField] Image lockedImage;
        [SerializeField] Image unlockedImage;

        [SerializeField] RTLTextMeshPro text;

        [SerializeField] Button button;

        [Header("Read Only")]
        [SerializeField] Transform owner;
        [NonSerialized] public JG_Achievement achievmentInst;

        public JG_Achievement AchiemventInst => achievmentInst;

        public event Action<JG_Achievement, JG_AchievementElement, Transform> E_OnAchievmentBoxClicked;

        /// <summary>
        /// The sprite comes from the locked or unlocked Image, which Setup filled from the
        /// achievement's two sprites.
        /// </summary>
        public Sprite GetIcon() {

            if (achievmentInst.UnlockedStatus) return unlockedImage.sprite;

            return lockedImage.sprite;
        }

        public string GetTitle() {
            return achievmentInst.Title;
        }

        public string GetDescription() {

            if (achievmentInst.UnlockedStatus) return achievmentInst.Description;

            return achievmentInst.LockedDescription;
        }


        private void Awake() {

            button.onClick.AddListener(OnAchievmentBoxClicked);
        }

        public void Setup(JG_Achievement achievementInst, Transform owner) {

            this.achievmentInst = achievementInst;
            // Only one of the two child objects is shown, chosen by the unlock flag when Setup
            // runs; a later unlock shows only after Setup runs again.
            lockedGO.SetActive(!achievementInst.UnlockedStatus);
            unlockedGO.SetActive(achievementInst.UnlockedStatus);
            lockedImage.sprite = achievementInst.LockedImage;
            unlockedImage.sprite = achievementInst.UnlockedImage;
            text.text = achievementInst.Title;
            this.owner = owner;
            this.name = achievementInst.Title;
        }

        void OnAchievmentBoxClicked() {
            E_OnAchievmentBoxClicked?.Invoke(achievmentInst, this, this.owner);
        }
    }
}
