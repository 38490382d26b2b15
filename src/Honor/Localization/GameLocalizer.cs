using Honor.Saving;

namespace Honor.Localization
{
    /// <summary>
    /// The game's localizer: the language follows the Lang setting, read each time the settings
    /// saver loads, saves or resets the settings.
    /// </summary>
    public class GameLocalizer : Localizer
    {
        private SettingsSaver saver;

        protected override void ConnectOnLangUpdated()
        {
            saver = SettingsSaver.instance;
            saver.E_onDataUpdated += DoUpdateLang;
        }

        protected override void DisConnectOnLangUpdated()
        {
            saver.E_onDataUpdated -= DoUpdateLang;
        }

        protected override string GetCurrLangKey()
        {
            // The settings file keeps the language under the name of its Setting.
            return Setting.Lang.ToString();
        }
    }
}
