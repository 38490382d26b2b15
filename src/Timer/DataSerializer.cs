/*
 * Keeps string-to-bool flags and stores them all in PlayerPrefs under "ApplicationData" as
 * "key:value;" segments.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Timer
{
    public class DataSerializer : MonoBehaviour
    {
        private Dictionary<string, bool> applicationData = new Dictionary<string, bool>();

        /// <summary>
        /// Every save rewrites the whole string from the dictionary, so flags set earlier stay in
        /// it; for example, {sound:true} becomes "sound:True;".
        /// </summary>
        public void SaveApplicationData(string data, bool value)
        {
            applicationData[data] = value;
            string serializedData = "";
            foreach (KeyValuePair<string, bool> entry in applicationData)
            {
                serializedData += entry.Key + ":" + entry.Value.ToString() + ";";
            }
            PlayerPrefs.SetString("ApplicationData", serializedData);
            PlayerPrefs.Save();
        }

        private void LoadApplicationData()
        {
            string[] serializedDataArray = PlayerPrefs.GetString("ApplicationData", "").Split(';');
            foreach (string serializedData in serializedDataArray)
            {
                // The trailing ";" leaves an empty last segment, which is skipped; bool.Parse
                // reads the "True" or "False" that ToString wrote.
                if (!string.IsNullOrEmpty(serializedData))
                {
                    string[] keyValue = serializedData.Split(':');
                    string key = keyValue[0];
                    bool value = bool.Parse(keyValue[1]);
                    applicationData.Add(key, value);
                }
            }
        }
    }
}
