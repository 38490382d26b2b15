/*
 * Persists the frame-rate cap as an int and publishes it through a Var_int. Options are fixed
 * strings: "Uncapped" is stored as -1 and any other option is parsed as an int, so "144" is saved
 * as 144. Values are read and restored through the serialized frameRateSelect, while the
 * SwitchSelect on this object is the one filled with options and listened to.
 */
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;

namespace Honor.Saving
{
    public class S_TargetFrameRate : SettingSavable
    {
        /// <summary>
        /// Every option must be numeric or "Uncapped", otherwise int.Parse throws in capture and on
        /// selection.
        /// </summary>
        public string[] options = {  "20",  "30",  "60", "120", "144", "244", "360" ,"Uncapped" };
#region Target Frame Rate Savable Settings
        [Header("Target Frame Rate Savable Settings")]
        [SerializeField] private SwitchSelect frameRateSelect;
        [SerializeField] private Var_int targetFrameRateVar;
        private SwitchSelect switchSelect;

        private bool wasInit;

        #endregion

        protected override void Reset()
        {
            base.Reset();
            setting = Setting.TargetFrameRate;
        }

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Init();
            // Publishes the current selection again each time the object is enabled.
            OnValUpdated(frameRateSelect.GetCurrNonLocalizedVal());
        }

        public override object CaptureState()
        {
            Init();
            var text = frameRateSelect.GetCurrNonLocalizedVal();
            return text == "Uncapped" ? -1 : int.Parse(text);
        }

        public override void RecoverState(object data)
        {
            Init();
            int frameRate = FileSaver.JToObject<int>(data);
            // Publishes the loaded value before the selector is set. -1 maps back to "Uncapped"
            // and other values to their decimal text, for example 60 to "60".
            targetFrameRateVar.Value = frameRate;
            if (frameRate == -1)
            {
                frameRateSelect.SetValByNonLocalized("Uncapped");
            }
            else
            {
                frameRateSelect.SetValByNonLocalized(frameRate.ToString());    
            }
            
        }

        private void Init()
        {
            if (wasInit) return;
            wasInit = true;
            switchSelect = GetComponent<SwitchSelect>();
            switchSelect.SetUseLocalizedText(true);
            switchSelect.UpdateTexts(options);
            switchSelect.onValUpdatedNonLocalized.AddListener(OnValUpdated);
            // Publishes the initial selection immediately.
            OnValUpdated(frameRateSelect.GetCurrNonLocalizedVal());
        }

        private void OnValUpdated(string nonLocalizedVal)
        {
            targetFrameRateVar.Value = nonLocalizedVal == "Uncapped" ? -1 : int.Parse(nonLocalizedVal);
        }

        
    }
}
