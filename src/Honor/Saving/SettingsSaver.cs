/*
 * Singleton that owns the settings store and moves values between it and every SettingSavable in
 * the scene. Awake creates the store and keeps lastSettings updated on each single-key write.
 * Start detects a first run or an unclean exit through a flag written true at start and false on
 * disable, and resets to defaults in both cases. It then reads and spreads the stored values and
 * raises E_onDataUpdated. GetDefVal supplies the per-setting defaults used by ResetToDefaults.
 */
using System;
using System.Collections.Generic;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using System.Linq;
using JG_Lib;
using Honor.Localization;
using UnityEngine.SceneManagement;

namespace Honor.Saving
{
    public class SettingsSaver : Singleton<SettingsSaver>
    {
        /// <summary>
        /// Cache of the last values read or written, keyed by setting key; other components index
        /// it directly.
        /// </summary>
        public Dictionary<string,object> lastSettings;
        public SimpleSaver Saver { get; private set; }

        [SerializeField] private SaveSystemPathFinderProfile profile;
        private const string isGameRunningKey = "IsGameRunning";
        private bool isFirstRun = false;
        protected override void Awake()
        {
            base.Awake();
            Saver = new SimpleSaver("Settings",profile);
            // Keeps the cache in step with single-key writes, such as those from S_ShowHints and
            // S_Resolution. It creates the cache if a write comes before any read.
            Saver.OnWroteVar += (key, val) =>
            {
                lastSettings ??= new Dictionary<string, object>();
                lastSettings[key] = val;
            };
        }
        
        private bool isRequestingSpread = false;
        
        public event Action<Dictionary<string,object>> E_onDataUpdated;

        private void Start()
        {
            // A missing flag means first run. A flag that is still true means the previous session
            // never reached OnDisable.
            isFirstRun = !Saver.HasVar<bool>(isGameRunningKey,out var gameRunning);
            if (isFirstRun)
            {
                Saver.WriteVar(isGameRunningKey,true);
                Debug.Log("Is First Run, Assigning Default Settings");
                ResetToDefaults();
            }
            else
            {
                if (gameRunning)
                {
                    Debug.Log("Did Not Close Properly, Resetting All Settings To Defaults");
                    ResetToDefaults();
                }
                else
                {
                    Saver.WriteVar(isGameRunningKey,true);    
                }
            }
            // Runs after any reset, so each savable ends up with what the store holds.
            lastSettings = Saver.ReadAndSpreadData<SettingSavable>();
            E_onDataUpdated?.Invoke(lastSettings);
        }

        public void ResetToDefaults()
        {
            // Includes inactive objects, so settings on hidden menu pages are reset too.
            var states = FindObjectsOfType<SettingSavable>(true).ToList();
            // Each savable is set to its default first; then all states are captured and written
            // in one pass.
            states.ForEach(s => s.RecoverState(GetDefVal(s)));
            lastSettings = Saver.CollectAndWriteData(states);
            E_onDataUpdated?.Invoke(lastSettings);
        }
        
        [ContextMenu("Save Data")]
        public void SaveData()
        {
            lastSettings = Saver.CollectAndWriteData<SettingSavable>();
            E_onDataUpdated?.Invoke(lastSettings);
        }

        [ContextMenu("Load And Spread Data")]
        public void SpreadDataFromFile()
        {
            lastSettings = Saver.ReadAndSpreadData<SettingSavable>();
            E_onDataUpdated?.Invoke(lastSettings);
        }

        [ContextMenu("Delete All Data")] public void DeleteAllData()
        {
            Saver.DeleteFile();
            lastSettings = new Dictionary<string, object>();
        }

        public void SpreadDataFromFileAtNextFrame()
        {
            // Merges repeated requests into one spread; requests made before it runs are dropped.
            if (isRequestingSpread) return;
            isRequestingSpread = true;
            this.InvokeDelayed(1, () =>
            {
                SpreadDataFromFile();
                isRequestingSpread = false;
            });
        }

        private void OnDisable()
        {
            // Marks a clean shutdown. If this never runs, the next Start finds the flag still true
            // and resets everything.
            Saver.WriteVar(isGameRunningKey,false);
        }
        
        /// <summary>
        /// Known settings get fixed defaults here. Any other setting falls back to the savable's
        /// own GetDefVal and logs a warning if it reports none. Each value's type must match what
        /// the matching RecoverState reads back; for example, Shadows gets an int index and
        /// Resolution gets the current display resolution.
        /// </summary>
        public static object GetDefVal(SettingSavable s)
        {
            object outVal = null;
            if (s == null) return null;
            Setting setting = s.setting;
            switch (setting)
            {
                case Setting.SFXVol:
                case Setting.MusicVol: outVal = 0.75f; break;
                case Setting.Lang: outVal =  "en"; break;
                // The last quality name, which is the highest level.
                case Setting.Quality: outVal = QualitySettings.names[QualitySettings.names.Length - 1]; break;
                case Setting.Resolution: outVal = new SerializableResolution(Screen.currentResolution); break;
                case Setting.GFXTuner: outVal = (int)GFXTunerType.BestVisualsQ; break;
                case Setting.Shadows: outVal = (int)ShadowsSettingType.UltraQ; break;
                case Setting.FullScreenMode: outVal = new SerializableFullScreenMode() { key = "FullScreen", mode = FullScreenMode.ExclusiveFullScreen }; break;
                case Setting.TextSpeed: outVal = 0.5f; break;
                case Setting.SkipMode: outVal = (int)SkipMode.OnlyRead; break;
                case Setting.ShowHints: outVal = true; break;
                case Setting.AutoplayDelay: outVal = 0.1f; break;
                case Setting.TargetFrameRate: outVal = -1; break;
                case Setting.Difficulty: outVal = 0; break;
                default: outVal = s.GetDefVal(out bool found);
                    if (!found)
                    {
                        Debug.LogWarning("Undefined State Please Investigate "+ setting);	
                    }
                    break;
                

            }
            return outVal;
        }
    }
}
