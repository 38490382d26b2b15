using System.Collections.Generic;
using Honor.Localization;
using JG_Lib.Utility;
using RTLTMPro;
using UnityEngine;

namespace Host
{
    public static partial class GameProgram
    {
        /// <summary>The UI's localization table (key, en, ar) under Resources.</summary>
        public const string UITable = "Localization/UI";

        /// <summary>
        /// The localized texts: the game's Localizer (its language follows the Lang setting), a
        /// label per settings row and the menu's title (LocalizedText, from the UI table), the
        /// game's title in each language (LocalizedObj) and a hint given from code
        /// (LocalizedTextRunTime). Fonts and alignment come from Resources/GW_FontsDatabase.
        /// </summary>
        static partial void BuildLanguage()
        {
            var localizer = new GameObject("Localizer").AddComponent<GameLocalizer>();
            Engine.SetField(localizer, "uiLocalization", Resources.Load<TextAsset>(UITable));

            Localized(SettingsMenu, "SettingsTitle", "Settings");
            foreach (var row in SettingsRows) Localized(row, row.name + "Label", row.name);

            var title = Child(SettingsMenu, "GameTitle").AddComponent<LocalizedObj>();
            var titleAr = Child(title.gameObject, "GameTitleAr");
            titleAr.AddComponent<RTLTextMeshPro>().text = "شرف";
            titleAr.SetActive(false);
            var titleEn = Child(title.gameObject, "GameTitleEn");
            titleEn.AddComponent<RTLTextMeshPro>().text = "Honor";
            Engine.SetField(title, "objsTable", new List<LocalizedObj.LangKeyToObj>
            {
                new LocalizedObj.LangKeyToObj { obj = titleEn, langKey = Localizer.en },
                new LocalizedObj.LangKeyToObj { obj = titleAr, langKey = Localizer.ar },
            });

            var hint = Child(SettingsMenu, "Hint").AddComponent<LocalizedTextRunTime>();
            Engine.SetField(hint, "text", hint.gameObject.AddComponent<RTLTextMeshPro>());
            Engine.SetField(hint, "fontsDB", GW_FontsDatabase.DefaultInstance);
            Engine.SetField(hint, "data", new LocalizedTextRuntimeData(
                Localizer.en, "Arrows move, Enter chooses, Esc goes back",
                Localizer.ar, "الأسهم للتنقل و Enter للاختيار و Esc للرجوع"));
        }

        /// <summary>A text under parent that shows the UI table's key in the current language.</summary>
        static LocalizedText Localized(GameObject parent, string name, string key)
        {
            var text = Child(parent, name).AddComponent<RTLTextMeshPro>();
            var localized = text.gameObject.AddComponent<LocalizedText>();
            Engine.SetField(localized, "key", key);
            Engine.SetField(localized, "localizationFile", Resources.Load<TextAsset>(UITable));
            Engine.SetField(localized, "text", text);
            Engine.SetField(localized, "updateHAllignment", true);
            return localized;
        }
    }
}
