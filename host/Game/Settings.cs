/*
 * Builds the settings panel under SettingsMenu: a SettingsSaver given the save path profile, a
 * ResolutionCorrector, and one row per setting, each a widget with a SettingSavable tagged
 * "Setting" and set to its Setting value. Row appends every row to SettingsRows in call order, so
 * the order of the calls below is the top-to-bottom order that BuildMenus links with up and down.
 * BuildMenus reads SettingsMenu and SettingsRows, so this must run first. The Apply row writes the
 * settings through saver.SaveData.
 */
using System.Collections.Generic;
using Honor.Saving;
using Honor.UI;
using JG_Lib;
using JG_Lib.Saving;
using JG_Lib.Utility;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class GameProgram
    {
        /// <summary>The settings menu's panel; its rows, top to bottom, are in SettingsRows.</summary>
        public static GameObject SettingsMenu { get; private set; }
        public static List<GameObject> SettingsRows { get; private set; }

        /// <summary>
        /// The settings menu: SettingsSaver (the "Settings" file), ResolutionCorrector, and one row per
        /// setting: a widget (SwitchSelect with its text and Prev/Next buttons, BarredSlider with its
        /// units, Toggle, Slider) with its savable and the Var_ asset the game reads. The savables
        /// that do not save on each change are written by the Apply button (SettingsSaver.SaveData).
        /// </summary>
        static partial void BuildSettings()
        {
            // The saver is made first so the Apply row near the end can bind its SaveData to the
            // button click.
            var saver = new GameObject("SettingsSaver").AddComponent<SettingsSaver>();
            Engine.SetField(saver, "profile", Resources.Load<SaveSystemPathFinderProfile>("SaveSystemPathFinderProfile"));
            new GameObject("ResolutionCorrector").AddComponent<ResolutionCorrector>();
            // SettingsMenu and SettingsRows are set before the first Row call, since Row parents
            // each row under SettingsMenu and appends it to SettingsRows.
            SettingsMenu = new GameObject("SettingsMenu");
            SettingsMenu.AddComponent<RectTransform>();
            SettingsRows = new List<GameObject>();

            // The language names are passed with localize false, so the switch shows them as
            // given.
            Savable<S_Lang>(Switch("Lang", false, "English", "العربية"), Setting.Lang);
            // Four units, so the row gets the children SFXVol1 to SFXVol4.
            Savable<S_BarredSlider>(Bars("SFXVol", 4), Setting.SFXVol);
            Savable<S_BarredSlider>(Bars("MusicVol", 4), Setting.MusicVol);
            Savable<S_Quality>(Switch("Quality", true, QualitySettings.names), Setting.Quality);
            SerializableResolution.GetSerializableResolutions(out var resolutions);
            // The resolution savable is kept because the full-screen row below is wired to it and
            // to its SwitchSelect.
            var resolution = Savable<S_Resolution>(Switch("Resolution", false, resolutions.ToArray()), Setting.Resolution);
            Engine.SetField(resolution, "E_OnRefreshedResUIBySavedState", SavingAsset<JG_GameEventGenericData>("E_OnRefreshedResUIBySavedState"));
            var modes = SavingAsset<FullScreenModeProfile>("FullScreenModeSavableProfile");
            // The options are the profile's keys; this row is given the resolution switch and
            // savable, so the resolution row must already exist.
            var fullScreen = Savable<S_FullScreenMode>(Switch("FullScreenMode", true, modes.GetKeys()), Setting.FullScreenMode);
            Engine.SetField(fullScreen, "profile", modes);
            Engine.SetField(fullScreen, "resolutionSelect", resolution.GetComponent<SwitchSelect>());
            Engine.SetField(fullScreen, "resolutionSavable", resolution);
            // No texts are passed, so the params array is empty until the next line sets the
            // switch's texts to the savable's options.
            var frameRate = Savable<S_TargetFrameRate>(Switch("TargetFrameRate", true), Setting.TargetFrameRate);
            Engine.SetField(frameRate.GetComponent<SwitchSelect>(), "texts", frameRate.options);
            Engine.SetField(frameRate, "frameRateSelect", frameRate.GetComponent<SwitchSelect>());
            Engine.SetField(frameRate, "targetFrameRateVar", SavingAsset<Var_int>("TargetFrameRate"));
            Savable<S_Shadows>(Switch("Shadows", true, Extentions.GetEnumNames<ShadowsSettingType>().ToArray()), Setting.Shadows);
            Savable<S_GFXTuner>(Switch("GFXTuner", true, Extentions.GetEnumNames<GFXTunerType>().ToArray()), Setting.GFXTuner);

            // A Toggle row with none of SwitchSelect, BarredSlider, Slider or Button, so
            // BuildMenus skips it and it gets no menu selectable.
            var hints = Row("ShowHints");
            Engine.SetField(Savable<S_ShowHints>(hints, Setting.ShowHints), "switchToggle", hints.AddComponent<Toggle>());
            Engine.SetField(hints.GetComponent<S_ShowHints>(), "showHints", SavingAsset<Var_bool>("ShowHints"));
            Engine.SetField(Savable<S_SkipMode>(Switch("SkipMode", true, "OnlyRead", "auto"), Setting.SkipMode), "skipMode", SavingAsset<Var_int>("SkipMode"));
            Engine.SetField(Savable<S_TextSpeed>(Bars("TextSpeed", 10), Setting.TextSpeed), "textSpeed", SavingAsset<Var_float>("TextSpeed"));
            Engine.SetField(Savable<S_AutoplayDelay>(Bars("AutoplayDelay", 10), Setting.AutoplayDelay), "delayTime", SavingAsset<Var_float>("AutoplayDelay"));
            // maxValue 2 with whole numbers gives the values 0, 1 and 2.
            var difficulty = Row("Difficulty").AddComponent<Slider>();
            difficulty.maxValue = 2;
            difficulty.wholeNumbers = true;
            Engine.SetField(Savable<S_GameDifficulty>(difficulty.gameObject, Setting.Difficulty), "gameDifficulty", SavingAsset<Var_int>("GameDifficulty"));
            // Its Button makes BuildMenus keep it as a plain selectable; a click calls SaveData on
            // the saver made at the top.
            Row("Apply").AddComponent<Button>().onClick.AddListener(saver.SaveData);

            // The input map (Rewired's place) and the hot-plugging calls on controller events.
            Savable<S_Rewired>(Child(SettingsMenu, "InputMap"), Setting.InputMap);
            // InputMap and RewiredEvents are made with Child, not Row, so they are not in
            // SettingsRows and get no menu row.
            var rewired = Child(SettingsMenu, "RewiredEvents").AddComponent<JG_RewiredEvents>();
            var hotPlugging = rewired.gameObject.AddComponent<S_RewiredHotPlugging>();
            // Each controller event of the Rewired events object is routed to the matching
            // hot-plugging handler.
            rewired.u_onConnected.AddListener(hotPlugging.OnControllerConnected);
            rewired.u_onPreDisconnected.AddListener(hotPlugging.OnControllerPreDisconnected);
            rewired.u_onDisconnected.AddListener(hotPlugging.OnControllerDisconnected);
        }

        /// <summary>
        /// Makes a child of SettingsMenu and appends it to SettingsRows, so the list order is the
        /// order of the calls.
        /// </summary>
        static GameObject Row(string name)
        {
            var row = Child(SettingsMenu, name);
            SettingsRows.Add(row);
            return row;
        }

        /// <summary>A SwitchSelect row: "&lt;name&gt;Text" shows the option, "&lt;name&gt;Prev"/"&lt;name&gt;Next" step it.</summary>
        static GameObject Switch(string name, bool localize, params string[] texts)
        {
            // For the name "Lang" the children are LangText, LangPrev and LangNext.
            var row = Row(name);
            var select = row.AddComponent<SwitchSelect>();
            Engine.SetField(select, "text", Child(row, name + "Text").AddComponent<RTLTextMeshPro>());
            Engine.SetField(select, "prev", Child(row, name + "Prev").AddComponent<Button>());
            Engine.SetField(select, "next", Child(row, name + "Next").AddComponent<Button>());
            // texts is the params array, so a call with no texts stores an empty one.
            Engine.SetField(select, "texts", texts);
            Engine.SetField(select, "localizeTexts", localize);
            return row;
        }

        /// <summary>A BarredSlider row with its units "&lt;name&gt;1" … "&lt;name&gt;&lt;units&gt;".</summary>
        static GameObject Bars(string name, int units)
        {
            var row = Row(name);
            // Units run from 1 through units inclusive; Bars("TextSpeed", 10) makes TextSpeed1 to
            // TextSpeed10, added before the BarredSlider component.
            for (int i = 1; i <= units; i++) Child(row, name + i).AddComponent<BarredSliderUnit>();
            row.AddComponent<BarredSlider>();
            return row;
        }

        static T Savable<T>(GameObject go, Setting setting) where T : SettingSavable
        {
            var savable = go.AddComponent<T>();
            savable.setting = setting;
            // Each savable gets its own list holding the single tag "Setting".
            Engine.SetField(savable, "savableTags", new List<string> { "Setting" });
            return savable;
        }
    }
}
