/*
 * Steps a Doozy UIButton through a list of click presets. Awake finds the button on this object or
 * its parent, sets its click animation type, and loads the current preset. Each pointer-down, when
 * autoUpdate is on, advances to the next preset and wraps around at the end. Public methods can
 * load any named preset or fire a click from code.
 */
using DG.Tweening;
using Doozy.Engine.UI;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace JG_Lib.Utility
{
    public class SteppedDClick : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] ButtonPreset[] presets = new ButtonPreset[0];
        [Header("AutoUpdate Settings")]
        [SerializeField] bool autoUpdate = true;
        [SerializeField] Doozy.Engine.UI.Animation.ButtonAnimationType presetAnimType = Doozy.Engine.UI.Animation.ButtonAnimationType.State;
        [Header("Read Only")]
        [SerializeField] int currPreset = 0;
        [SerializeField] int startPreset = 0;

        [System.Serializable]
        struct ButtonPreset
        {
            public string presetCategory;
            public string presetName;
        }

        UIButton dButton;

        private void Awake()
        {
            dButton = GetComponent<UIButton>();

            // The parent is checked only when this object has no UIButton.
            if (!dButton && transform.parent)
            {
                dButton = transform.parent.GetComponent<UIButton>();
            }

            dButton.OnClick.ButtonAnimationType = presetAnimType;

            // startPreset records the index held when the object woke up.
            startPreset = currPreset;

            GameObject player = GameObject.FindGameObjectWithTag("Player");

            UpdatePresetByIndex(currPreset);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!autoUpdate)
                return;

            // Example with 3 presets: currPreset 2 becomes 3, and the modulo in
            // UpdatePresetByIndex wraps it to 0.
            UpdatePresetByIndex(currPreset + 1);
        }

        void UpdatePresetByIndex(int newPresetIndex)
        {
            // The stored index is always reduced into the preset range before use, so callers may
            // pass values past the end.
            currPreset = newPresetIndex % presets.Length;
            string newCategory = presets[currPreset].presetCategory;
            string newName = presets[currPreset].presetName;
            dButton.OnClick.LoadPreset(newCategory, newName);
        }

        /// <summary>
        /// Loads a preset by name without changing currPreset, so the next pointer-down still steps
        /// from the stored index.
        /// </summary>
        public void UpdatePreset(string presetCategory, string presetName)
        {
            dButton.OnClick.LoadPreset(presetCategory, presetName);
        }

        public void CallClickOnButton()
        {
            dButton.ExecuteClick(false);
        }
    }

}
