/*
 * Saves the shadow quality as the index of the selected option in a SwitchSelect filled with the
 * ShadowsSettingType names. Restore turns the stored index back into its option text and selects
 * it. The default from SettingsSaver is (int)ShadowsSettingType.UltraQ, and it is read here as an
 * option index.
 */
using Honor.UI;
using JG_Lib;
using JG_Lib.Saving;
using UnityEngine;

namespace Honor.Saving
{
    public class S_Shadows : SettingSavable
    {
       
        protected override void Reset()
        {
            base.Reset();
            setting = Setting.Shadows;
        }
        private bool wasInit = false;

        /// <summary>
        /// Looked up with GetComponent on each access, not cached.
        /// </summary>
        private SwitchSelect switchSelect => GetComponent<SwitchSelect>();
        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public override object CaptureState()
        {
            Init();
            return switchSelect.CurrTextIndex;
        }
        public override void RecoverState(object data)
        {
            Init();
            int id = FileSaver.JToObject<int>(data);
            string text = switchSelect.GetNonLocalizedValOfIndex(id);
            switchSelect.SetValByNonLocalized(text);
        }

        private void Init()
        {
            if (wasInit) return;
            var options = Extentions.GetEnumNames<ShadowsSettingType>().ToArray();
            wasInit = true;
            switchSelect.UpdateTexts(options);
        }
    }
}
