/*
 * Input-map setting for the save system. It captures a dictionary holding the configured key
 * prefix under "prefix" and uses that capture as its default. On recovery it keeps the incoming
 * state and writes a fresh capture back under this setting's key.
 */
using System.Collections.Generic;
using Honor.Saving;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class S_Rewired : SettingSavable
    {
        [SerializeField] string playerPrefsKeyPrefix = "InputData";

        protected override void Reset()
        {
            base.Reset();

            // Reset runs when the component is added or reset in the editor, so new instances
            // default to the input-map setting.
            setting = Setting.InputMap;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        public override object GetDefVal(out bool wasImplemented)
        {
            wasImplemented = true;

            return CaptureState();
        }

        public override object CaptureState()
        {
            data = GetNewDataStruct();

            data["prefix"] = playerPrefsKeyPrefix;

            return data;
        }

        Dictionary<string, object> state = new Dictionary<string, object>();
        public override void RecoverState(object data)
        {
            state = GetState(data);

            SettingsSaver.instance.Saver.WriteVar(GetKey(), CaptureState());
        }
    }
}
