/*
 * Holds the current language key and a cache of parsed localization files, one per text asset, and
 * notifies listeners through OnLanguageChanged when the key changes. Subclasses supply
 * ConnectOnLangUpdated and DisConnectOnLangUpdated, which OnEnable and OnDisable call. They also
 * supply GetCurrLangKey, which names the entry that DoUpdateLang reads from a data dictionary.
 * Text lookups take a text asset, use the UI asset when it is null, parse the asset on first use
 * and ask the resulting LocalizationFile for the current language.
 */
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Honor.Localization
{
    public abstract class Localizer : Singleton<Localizer>
    {
        [Serializable]
        public class LangDefinition
        {
            public string langKey = Localizer.en;
            public string langName = "English";
        }

        [Header("Language Settings")]
        [SerializeField] private string currLangKey = en;


        /// <summary>
        /// Parsed files are cached by their text asset, so each asset is parsed once and later
        /// lookups reuse it.
        /// </summary>
        [SerializeField] private TextAsset uiLocalization; private Dictionary<TextAsset, LocalizationFile> localizationData = new Dictionary<TextAsset, LocalizationFile>();

        /// <summary>
        /// Raised only when CurrentLangKey changes to a different value; assigning the current key
        /// again does nothing.
        /// </summary>
        public event Action OnLanguageChanged;

        public const string en = "en";
        public const string ar = "ar";
        /// <summary>
        /// The entry at index 0, English, is the default both for unknown keys and for an absent
        /// saved language.
        /// </summary>
        private static readonly LangDefinition[] languages = new LangDefinition[]{
            new LangDefinition(){ langKey = en , langName = "English"},
            new LangDefinition(){ langKey = ar , langName = "العربية"},
        };
        public string CurrentLangKey
        {
            get => currLangKey;

            set
            {
                if (currLangKey == value) { return; }
                currLangKey = value;
                OnLanguageChanged?.Invoke();
            }
        }
        /// <summary>
        /// The UI localization asset is parsed here; other assets are parsed when first requested.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            AddTable(uiLocalization);
        }

        protected virtual void OnEnable()
        {
            ConnectOnLangUpdated();
        }
        protected virtual void OnDisable()
        {
            DisConnectOnLangUpdated();
        }
        protected abstract void ConnectOnLangUpdated();

        protected abstract void DisConnectOnLangUpdated();

        protected abstract string GetCurrLangKey();


        /// <summary>
        /// Looks up the entry named by GetCurrLangKey in data. A stored value becomes the current
        /// language; otherwise English is chosen and written back into data, so the next read finds
        /// it. Either way the assignment goes through CurrentLangKey and may fire
        /// OnLanguageChanged.
        /// </summary>
        protected virtual void DoUpdateLang(Dictionary<string, object> data)
        {
            var currGameLang = GetCurrLangKey();
            if (data.ContainsKey(currGameLang))
            {
                CurrentLangKey = (string)data[currGameLang];
            }
            else
            {
                CurrentLangKey = languages[0].langKey;
                data[currGameLang] = CurrentLangKey;
            }
        }


        public string GetLocalizedText(string tableKey, TextAsset f)
        {
            // A null asset means the UI localization asset; assets not yet seen are parsed on
            // first request.
            var asset = (f == null) ? uiLocalization : f;
            if (!localizationData.ContainsKey(asset)) { AddTable(asset); }
            return localizationData[asset].GetTextFromTable(tableKey, CurrentLangKey);
        }
        public List<string> GetAllLocalizedTextsKeys(TextAsset f)
        {
            // AddTable ignores null, so for a null argument the UI asset registered in Awake is
            // read instead.
            AddTable(f);
            var asset = (f == null) ? uiLocalization : f;
            if (asset == null) { return null; }

            var lizdata = localizationData[asset];
            return lizdata.GetAllLocalizedTextsKeys();
        }
        public List<string> GetAllLocalizedTexts(TextAsset f)
        {
            AddTable(f);
            var asset = (f == null) ? uiLocalization : f;
            if (asset == null) { return null; }

            var lizdata = localizationData[asset];
            return lizdata.GetAllLocalizedTexts(CurrentLangKey);
        }
        public bool AddTable(TextAsset ta)
        {
            if (ta == null || localizationData.ContainsKey(ta)) { return false; }
            localizationData[ta] = new LocalizationFile(ta);
            return true;
        }
        public bool RemoveTable(TextAsset ta)
        {
            if (!localizationData.ContainsKey(ta)) { return false; }
            localizationData.Remove(ta);
            return true;
        }

        public bool HasTable(TextAsset ta)
        {
            return localizationData.ContainsKey(ta);
        }
        /// <summary>
        /// Matches by display name, so "English" gives "en"; an unknown name logs a warning and
        /// returns "en".
        /// </summary>
        public string GetLanguageKey(string languageName)
        {
            foreach (var item in languages)
            {
                if (item.langName == languageName)
                {
                    return item.langKey;
                }
            }
            Debug.LogWarning("Could not find language of name " + languageName);
            return en;
        }
        public bool HasLanguageKey(string languageName)
        {
            foreach (var item in languages)
            {
                if (item.langName == languageName)
                {
                    return true;
                }
            }
            return false;
        }
        public string GetLanguageName(string fromKey)
        {
            return GetLanguageDef(fromKey).langName;
        }

        /// <summary>
        /// An unknown key logs a warning and falls back to the English definition, so
        /// GetLanguageName returns "English" for it.
        /// </summary>
        private LangDefinition GetLanguageDef(string fromKey)
        {
            foreach (var item in languages)
            {
                if (item.langKey == fromKey)
                {
                    return item;
                }
            }
            Debug.LogWarning("Could not find language of name " + fromKey);
            return languages[0];
        }
    }
}
