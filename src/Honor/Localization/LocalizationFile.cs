/*
 * Parses one JSON text asset into an array of tables, each a string-to-string dictionary with a
 * "key" entry plus one entry per language code, for example {"key":"title","en":"Play"}. Lookups
 * find a table by its "key" value, or take the first table when no key is given, then read the
 * language entry with a fallback to English. The default constructor leaves an empty array, so
 * lookups on it report a bad table instead of throwing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Honor.Localization
{
    public class LocalizationFile
    {
        private Dictionary<string, string>[] tables;
        private string fileName;

        public LocalizationFile()
        {
            tables = new Dictionary<string, string>[0];
        }

        public LocalizationFile(TextAsset f)
        {
            // Read the JSON file
            string jsonFilePath = f.text;
            // Parse JSON data
            tables = JsonConvert.DeserializeObject<Dictionary<string, string>[]>(jsonFilePath);
            // The asset name is used only in warnings and in the error strings that are returned.
            fileName = f.name;
        }

        public string GetTextFromTable(string tableKey, string lang)
        {
            Dictionary<string, string> requiredTable;
            // An empty or null table key selects the first table in the file.
            if (string.IsNullOrEmpty(tableKey))
            {
                if (tables.Length == 0)
                {
                    Debug.LogWarning("Bad Table " + fileName);
                    return "Bad Table " + fileName;
                }
                requiredTable = tables[0];
            }
            else
            {
                requiredTable = GetLocalizedTextTable(tableKey);
            }
            // Reached when tableKey names no table; the returned text shows the requested key.
            if (requiredTable == null) { return "No Table For " + tableKey; }
            if (!requiredTable.ContainsKey(lang))
            {
                Debug.Log("Trying To Find : " + lang);
                foreach (var item in requiredTable)
                {
                    Debug.Log("Has Key " + item.Key);
                }
                // In the editor, an unknown language returns a visible marker string instead of
                // falling back, and the keys logged above show which languages the table offers.
                if (Application.isEditor)
                {
                    return "OOOOOOO";
                }


                // Outside the editor, the English entry is used when present.
                if (requiredTable.ContainsKey(Localizer.en))
                {
                    return requiredTable[Localizer.en];
                }
                else
                {
                    return "WWWWWWW";
                }

            }
            // Return the text corresponding to the given language
            return requiredTable[lang];
        }

        /// <summary>
        /// Returns the first table whose "key" entry equals keyValue, so later tables with the same
        /// key are ignored.
        /// </summary>
        private Dictionary<string, string> GetLocalizedTextTable(string keyValue)
        {
            // Iterate through each localization text in the array
            foreach (var localizedText in tables)
            {
                // Check if the key matches
                if (localizedText.ContainsKey("key") && localizedText["key"] == keyValue)
                {
                    return localizedText;
                }
            }

            // Return null if no matching text is found
            return null;
        }

        public List<string> GetAllLocalizedTextsKeys()
        {
            List<string> keys = new List<string>();
            foreach (var text in tables)
            {
                if (text.ContainsKey("key"))
                {
                    keys.Add(text["key"]);
                }
            }
            return keys;
        }

        /// <summary>
        /// Tables without a "key" entry are skipped silently, while keyed tables lacking the
        /// language are warned about and left out, so the result can be shorter than the key list.
        /// </summary>
        public List<string> GetAllLocalizedTexts(string lang)
        {
            List<string> localizedText = new List<string>();
            foreach (var text in tables)
            {
                if (text.ContainsKey("key"))
                {
                    if (!text.ContainsKey(lang))
                    {
                        Debug.LogWarning("Language is not defined " + lang + " :: in file :: " + fileName + " :: in key:: " + text["key"]);
                        continue;
                    }
                    localizedText.Add(text[lang]);
                }
            }
            return localizedText;
        }
    }
}
