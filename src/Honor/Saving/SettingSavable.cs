/*
 * Base class for savables tagged as settings, keyed by the text of their Setting value. On enable
 * it reads the SettingsSaver singleton's last loaded settings. A stored value is applied through
 * RecoverState; if none is stored, the default value is written under this key and the saver is
 * asked to spread file data on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.Saving;
using JG_Lib.Utility;

namespace Honor.Saving
{
    public abstract class SettingSavable : GenericSavable
    {
        public Setting setting;

        protected override void Reset()
        {
            base.Reset();
            savableTags = new List<string>() { "Setting" };
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Singleton<SettingsSaver>.instance)
            {
                return;
            }
            var lastSettings = Singleton<SettingsSaver>.instance.lastSettings;
            if (lastSettings == null) { return; }
            if (!lastSettings.ContainsKey(GetKey()))
            {
                Singleton<SettingsSaver>.instance.Saver.WriteVar(GetKey(), SettingsSaver.GetDefVal(this));
                Singleton<SettingsSaver>.instance.SpreadDataFromFileAtNextFrame();
                return;
            }

            RecoverState(lastSettings[GetKey()]);
        }
        public override string GetKey()
        {
            return setting.ToString();
        }

        /// <summary>
        /// Subclasses override this to supply a default; the base reports wasImplemented as false
        /// with a null value.
        /// </summary>
        public virtual object GetDefVal(out bool wasImplemented)
        {
            wasImplemented = false; return null;
        }
    }
}
