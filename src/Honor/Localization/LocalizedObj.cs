/*
 * Shows one of several GameObjects depending on the current language. Each entry pairs an object
 * with a language key. On enable, and on every OnLanguageChanged from the Localizer singleton, the
 * matching object is activated and the rest are deactivated.
 */
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Honor.Localization
{
    public class LocalizedObj : MonoBehaviour
    {
        [SerializeField] private List<LangKeyToObj> objsTable = new List<LangKeyToObj>();
        private Localizer localizer;

        private void OnEnable()
        {
            localizer = Singleton<Localizer>.instance;
            // Subscribes and applies the current language; the active object also changes when the language changes.
            localizer.OnLanguageChanged += Localize;
            Localize();
        }

        private void OnDisable()
        {
            if (localizer)
            {
                localizer.OnLanguageChanged -= Localize;
            }
        }

        [Serializable]
        public class LangKeyToObj
        {
            public GameObject obj;
            public string langKey = Localizer.en;
        }

        private void Localize()
        {
            string key = localizer.CurrentLangKey;
            LangKeyToObj toBeActive = GetObj(key);

            // Deactivate every other active object
            foreach (var item in objsTable)
            {
                // Only objects that are currently active are switched off; objects that are
                // already inactive are left untouched.
                if ((item != toBeActive) && item.obj.activeSelf)
                {
                    item.obj.SetActive(false);
                }
            }

            // Activate the object corresponding to the desired language key
            toBeActive.obj.SetActive(true);
        }

        /// <summary>
        /// Looks for the entry of the current key first and falls back to the English entry: with
        /// key "ar" and no "ar" entry, the "en" object is shown.
        /// </summary>
        private LangKeyToObj GetObj(string currKey)
        {
            LangKeyToObj keyFound = objsTable.Find((o) => o.langKey == currKey);
            if (keyFound == null)
            {
                keyFound = objsTable.Find((o) => o.langKey == Localizer.en);
            }
            return keyFound;
        }
    }
}
