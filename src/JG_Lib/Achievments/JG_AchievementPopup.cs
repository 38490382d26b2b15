/*
 * A popup view. Setup fills the icon, title and description, and SetProgress then appends a count
 * to the description, so it must come after Setup; progress 3 of 10 adds " (3/10)", and calling it
 * twice appends twice.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JG_Lib.Achievments {
    public class JG_AchievementPopup : MonoBehaviour {
        public Image BackgroundLocked;
        public Image BackgroundUnlocked;

        public Image Icon;

        public RTLTextMeshPro Title;
        public RTLTextMeshPro Description;

        public void Setup(Sprite icon, string title, string description) {
            Icon.sprite = icon;
            Title.text = title;
            Description.text = description;
        }

        public void SetProgress(int progressCurrent, int progressTarget) {
            Description.text += " (" + progressCurrent + "/" + progressTarget + ")";
        }
    }
}
