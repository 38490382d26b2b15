/*
 * Puts localized text and a language-specific font into an RTLTextMeshPro component. Awake takes
 * the Localizer singleton and applies the font. OnEnable registers the text asset with the
 * Localizer and subscribes to OnLanguageChanged. Each Localize call re-applies the font, the
 * optional alignment and the text for the stored key. With an empty key, only the font and
 * alignment change.
 */
using JG_Lib.Utility;
using RTLTMPro;
using UnityEngine;

namespace Honor.Localization
{
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField, Tooltip("If Left empty, we'll only update the font")] private string key;
        [SerializeField] private TextAsset localizationFile;
        [SerializeField] private RTLTextMeshPro text;
        [SerializeField] private bool updateHAllignment = false;

        [Header("Font Settings")]
        [SerializeField] private GW_FontsDatabase fontsDB;
        [SerializeField] private FontToKey.KeyType keyType;
        [SerializeField] private string fontCustomKey = "";

        private Localizer localizer;

        /// <summary>
        /// Runs when the component is added or reset in the editor; Awake sets the same RTL options
        /// again at runtime.
        /// </summary>
        private void Reset()
        {
            text = GetComponent<RTLTextMeshPro>();
            if (text)
            {
                text.Farsi = false;
                text.FixTags = true;
                text.PreserveNumbers = true;
            }
        }
        private void Awake()
        {
            if (!fontsDB)
            {
                fontsDB = GW_FontsDatabase.DefaultInstance;
            }
            localizer = Singleton<Localizer>.instance;
            if (text)
            {
                text.Farsi = false;
                text.FixTags = true;
                text.PreserveNumbers = true;
                text.font = fontsDB.GetFont(localizer.CurrentLangKey, keyType, fontCustomKey);
            }
        }

        private void OnEnable()
        {
            // Without an assigned asset, nothing is localized here, but later language changes
            // still update the font.
            if (localizationFile)
            {
                localizer.AddTable(localizationFile);
                Localize();
            }
            localizer.OnLanguageChanged += Localize;
        }

        private void OnDisable()
        {
            if (localizer)
            {
                localizer.OnLanguageChanged -= Localize;
            }
        }

        private void Localize()
        {
            if (!localizer)
            {
                return;
            }
            if (text)
            {
                text.font = fontsDB.GetFont(localizer.CurrentLangKey, keyType, fontCustomKey);
                if (updateHAllignment)
                {
                    text.horizontalAlignment = fontsDB.GetHAllignment(localizer.CurrentLangKey, keyType, fontCustomKey);
                }
                if (!string.IsNullOrEmpty(key))
                {
                    // A null localizationFile makes the Localizer look the key up in its UI
                    // localization asset.
                    text.text = localizer.GetLocalizedText(key, localizationFile);
                }
            }
        }

        /// <summary>
        /// Registers the new asset before switching keys, so it is parsed before Localize looks the
        /// key up.
        /// </summary>
        public void AddText(TextAsset file, string textKey)
        {

            localizationFile = file;
            localizer.AddTable(localizationFile);
            UpdateText(textKey);
        }

        public void UpdateText(string toKey)
        {
            key = toKey;
            Localize();
        }

        /// <summary>
        /// Clears the visible text without changing the stored key, so the next language change
        /// writes the localized text back.
        /// </summary>
        public void ClearText()
        {
            text.text = "";
        }

        public string GetCurrTextVal()
        {
            return text.text;
        }
    }
}
