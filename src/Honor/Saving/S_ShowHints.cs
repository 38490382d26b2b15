/*
 * Persists the show-hints toggle and mirrors it into a shared Var_bool. Init finds the Toggle and
 * subscribes once. Every user change updates the variable and, when the saver exists, writes this
 * one key straight to the settings store. Restore sets both the toggle and the variable.
 */
using JG_Lib.Saving;
using UnityEngine;
using UnityEngine.UI;
using JG_Lib.Utility;

namespace Honor.Saving
{
    public class S_ShowHints : SettingSavable
    {
        [SerializeField] private Var_bool showHints;
        [SerializeField] private Toggle switchToggle;
        protected override void Reset()
        {
            base.Reset();
            setting = Setting.ShowHints;
            switchToggle = GetComponent<Toggle>();
        }
        private bool wasInit = false;
        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public override object CaptureState()
        {
            Init();
            // Capture also pushes the toggle state into showHints, so the variable stays in sync
            // through saves.
            showHints.Value = switchToggle.isOn;
            return switchToggle.isOn;
        }

        public override void RecoverState(object data)
        {
            Init();
            bool isOn =  FileSaver.JToObject<bool>(data);
            // Setting isOn raises onValueChanged when the value changes, which runs OnUIValUpdated
            // and writes the value back to the store.
            switchToggle.isOn = isOn;
            showHints.Value = isOn;
        }

        private void OnUIValUpdated(bool val)
        {
            // Ignores toggle events that arrive before Init has run.
            if(!wasInit)return;
            showHints.Value = val;
            if ( SettingsSaver.instance && SettingsSaver.cachedInstance.Saver!=null)
            {
                SettingsSaver.instance.Saver.WriteVar(GetKey(),CaptureState());
            }
        }
        private void Init()
        {
            if (wasInit) return;
            wasInit = true;
            if (!switchToggle)
            {
                switchToggle = GetComponent<Toggle>();
            }

            // With no Toggle, no listener is added, and because wasInit is already true Init will
            // not try again.
            if (!switchToggle) return;
            switchToggle.onValueChanged.AddListener(OnUIValUpdated);
        }
    }
}
