/*
 * Persists the app tracking choices, idle cooldown, volume and overlay mode in one SimpleSaver
 * file named TimerSettings. On enable it reads the file into a key/value dictionary and pushes
 * each stored value into TimeManager or TimerWindowController. After that it writes all four
 * settings back every saveEvery seconds, and once more on disable unless preventSavingOnDisable is
 * set. Each Save method updates its own key in the shared dictionary and then rewrites the whole
 * file, so the other keys are written again with their current values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

using static JG_Lib.Saving.SimpleSaver;
using JG_Lib.Saving;
using JG_Lib.Utility;

namespace JaldeDex
{
    public class JaldeDexSettingsSaver : MonoBehaviour
    {
        const string allAppsKEY = "allApps";
        const string InputColdownKEY = "InputColdown";
        const string VolumeSetting = "Volume";
        const string OverlaySettingKEY = "Overlay";

        /// <summary>
        /// Autosave interval in seconds, counted with scaled Time.deltaTime.
        /// </summary>
        [SerializeField] private float saveEvery = 600;
        [SerializeField] private SaveSystemPathFinderProfile profile;

        [SerializeField] private TimeManager timeManager;

        private Dictionary<string, object> settingsData = new Dictionary<string, object>();
        public SimpleSaver settingsSaver { get; private set; }
        private void OnEnable()
        {
            // The saver must be built and read before the Load calls, because they all look their
            // keys up in settingsData. A key that is missing leaves the current value in
            // TimeManager or TimerWindowController untouched.
            settingsSaver = new SimpleSaver("TimerSettings", profile);
            settingsData = settingsSaver.ReadDataFromFile();
            LoadSavedApplications();
            LoadInputColdown();
            LoadVolumeSettings();
            LoadOverlaySettings();
        }

        [HeaderAttribute("ReadOnly")]
        [SerializeField] private float timePassed;
        void Update()
        {
            // When set, this flag stops both the periodic autosave and the save on disable.
            if (preventSavingOnDisable)
            {
                return;
            }

            // timePassed resets only after a save. With the default of 600, the first save comes
            // once a little over 600 seconds have built up.
            if (timePassed > saveEvery)
            {
                SaveApplicationsList();
                SaveInputColdown(timeManager.GetIdleTime());
                SaveVolumeSettings();
                SaveOverlaySettings();
                timePassed = 0;
                return;
            }
            timePassed += Time.deltaTime;
        }

        public bool preventSavingOnDisable = false;
        private void OnDisable()
        {
             
            if (preventSavingOnDisable)
            {
                return;
            }
            // Any exception from the four saves is logged as a warning instead of being thrown.
            // Saves after the failing one are skipped.
            try
            {
                SaveApplicationsList();
                SaveInputColdown(timeManager.GetIdleTime());
                SaveVolumeSettings();
                SaveOverlaySettings();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning($"TimerSettingsSaver Crashed On Disable/Quit {e.Message}");
            }
        }

        
        public void SaveApplicationsList()
        {
            Dictionary<string, TimeManager.AppNameToUse> currentAppsList = timeManager.GetAllAppsListAsDict();

            // An empty app list is not written, so a list saved earlier stays in the file.
            if (currentAppsList.Count == 0)
            {
                Debug.Log($"No aplications to save");
                return;
            }

            settingsData[allAppsKEY] = currentAppsList;
            settingsSaver.WriteDataToFile(settingsData);
        }

        public void LoadSavedApplications()
        {
            if (settingsData.ContainsKey(allAppsKEY))
            {
                // The stored value is converted with JToObject into a name-keyed dictionary of
                // AppNameToUse before TimeManager takes it.
                Dictionary<string, TimeManager.AppNameToUse> allApps = JToObject<Dictionary<string, TimeManager.AppNameToUse>>(settingsData[allAppsKEY]);
                timeManager.SetExternalDataSettings(allApps);
            }
        }

        public void SaveInputColdown(int newColdown)
        {
            // This also applies the value to TimeManager, so saving a cooldown makes it take
            // effect as well.
            timeManager.SetNewIdleTime(newColdown);
            settingsData[InputColdownKEY] = newColdown;
            settingsSaver.WriteDataToFile(settingsData);
        }
        public void LoadInputColdown()
        {
            if (settingsData.ContainsKey(InputColdownKEY))
            {
                int coolDown = JToObject<int>(settingsData[InputColdownKEY]);
                timeManager.SetNewIdleTime(coolDown);
            }
        }

        public void SaveVolumeSettings()
        {
            // Reads the volume through volumeLevel.Value, and the load path below writes it back
            // the same way.
            settingsData[VolumeSetting] = timeManager.volumeLevel.Value;
            settingsSaver.WriteDataToFile(settingsData);
        }
        public void LoadVolumeSettings()
        {
            if (settingsData.ContainsKey(VolumeSetting))
            {
                float vol = JToObject<float>(settingsData[VolumeSetting]);
                timeManager.volumeLevel.Value = vol;
            }
        }

        private void SaveOverlaySettings()
        {
            // The overlay flag comes from the TimerWindowController singleton, so that instance
            // must exist when this runs.
            bool overlay = TimerWindowController.instance.overlayOn;
            settingsData[OverlaySettingKEY] = overlay;
            settingsSaver.WriteDataToFile(settingsData);
        }

        private void LoadOverlaySettings()
        {
            if (settingsData.ContainsKey(OverlaySettingKEY))
            {
                bool overlay = JToObject<bool>(settingsData[OverlaySettingKEY]);
                // Assigning overlayOn starts the controller's coroutine, which applies the topmost
                // state once the window handle is known.
                TimerWindowController.instance.overlayOn = overlay;
            }
        }
    }
}
