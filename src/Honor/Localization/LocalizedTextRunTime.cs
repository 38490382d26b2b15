/*
 * Holds text supplied at runtime in several languages and shows the version for the current
 * language. LangStringPair ties one language key to one string. LocalizedTextRuntimeData is a list
 * of such pairs, with a lookup that falls back to English. LocalizedTextRunTime applies that
 * lookup, plus the language's font, to an RTLTextMeshPro whenever a new text is set or the
 * Localizer raises OnLanguageChanged.
 */
using JG_Lib.Utility;
using RTLTMPro;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Honor.Localization
{
    [Serializable]
    public class LangStringPair
    {
        public string langKey = Localizer.en;
        public string text = "text";

        public LangStringPair()
        {

        }
        public LangStringPair(string langKey, string text)
        {
            this.langKey = langKey;
            this.text = text;
        }
    }

    [Serializable]
    public class LocalizedTextRuntimeData
    {
        public List<LangStringPair> texts = new List<LangStringPair>();

        public LocalizedTextRuntimeData() { }
        /// <summary>
        /// Arguments alternate language key and text, so an even count is expected: ("en", "Hi",
        /// "ar", "Salam") yields two pairs.
        /// </summary>
        public LocalizedTextRuntimeData(params string[] tes)
        {
            for (int i = 0; i < tes.Length; i += 2)
            {
                texts.Add(new LangStringPair(tes[i], tes[i + 1]));
            }
        }
        public LocalizedTextRuntimeData(List<LangStringPair> texts)
        {
            this.texts = texts;
        }
        /// <summary>
        /// Returns the first exact match, otherwise the English text, otherwise an empty string.
        /// With pairs en:"Hi" and ar:"Salam", GetText("ar") gives "Salam" and GetText("fr") gives
        /// "Hi". A null or empty key is treated as "en".
        /// </summary>
        public string GetText(string langKey)
        {
            if (string.IsNullOrEmpty(langKey)) { langKey = Localizer.en; }
            foreach (var item in texts)
            {
                if (item.langKey == langKey)
                {
                    return item.text;
                }
            }
            if (langKey != Localizer.en)
            {
                foreach (var item in texts)
                {
                    if (item.langKey == Localizer.en)
                    {
                        return item.text;
                    }
                }
            }
            return "";
        }
    }

    public class LocalizedTextRunTime : MonoBehaviour
    {
        [SerializeField] private GW_FontsDatabase fontsDB;
        [SerializeField] private RTLTextMeshPro text;
        [SerializeField] private bool updateHAllignment = false;

        [SerializeField] private FontToKey.KeyType keyType;
        [SerializeField] private string fontCustomKey = "";

        [Header("Read Only")]
        [SerializeField] private LocalizedTextRuntimeData data = new LocalizedTextRuntimeData();

        private Localizer localizer;

        private void Reset()
        {
            text = GetComponentInChildren<RTLTextMeshPro>();
        }

        private void Awake()
        {
            localizer = Singleton<Localizer>.instance;
            if (text)
            {
                text.Farsi = false;
                text.FixTags = true;
                text.PreserveNumbers = true;
                // fontsDB is used exactly as assigned in the inspector; this class has no fallback
                // to a default database.
                text.font = fontsDB.GetFont(localizer.CurrentLangKey, keyType, fontCustomKey);
            }
        }
        private void OnEnable()
        {
            localizer = Singleton<Localizer>.instance;
            Singleton<Localizer>.instance.OnLanguageChanged += Localize;
            Localize();
        }

        private void OnDisable()
        {
            if (localizer)
            {
                localizer.OnLanguageChanged -= Localize;
            }
        }

        public void SetText(params string[] tes)
        {
            data = new LocalizedTextRuntimeData(tes);
            Localize();
        }
        public void SetText(LocalizedTextRuntimeData data)
        {
            this.data = data;
            Localize();
        }
        public void SetText(List<LangStringPair> data)
        {
            // Stores the caller's list itself, not a copy, so later changes to that list appear on
            // the next Localize.
            this.data.texts = data;
            Localize();
        }
        /// <summary>
        /// Does nothing until Awake has found the Localizer and a text component is set; otherwise
        /// it refreshes the font, the optional alignment and the text, in that order.
        /// </summary>
        private void Localize()
        {
            if (!localizer)
            {
                return;
            }
            if (!text)
            {
                return;
            }

            text.font = fontsDB.GetFont(localizer.CurrentLangKey, keyType, fontCustomKey);
            if (updateHAllignment)
            {
                text.horizontalAlignment = fontsDB.GetHAllignment(localizer.CurrentLangKey, keyType, fontCustomKey);
            }
            string txt = data.GetText(localizer.CurrentLangKey);
            text.text = txt;
        }
    }
}
