/*
 * Persists the full-screen display mode as a setting and keeps the resolution picker consistent
 * with it. FullScreenModeProfile holds an ordered list of key/mode pairs. S_FullScreenMode fills
 * its SwitchSelect with those keys, saves the selected entry and restores the selection by key.
 * When the chosen mode is FullScreenWindow, the resolution selector is locked and shows the
 * current display resolution; otherwise it is reloaded from the saved resolution.
 * ResolutionCorrector is a separate coroutine that, at start, steps through fallback resolutions
 * while the screen is below the lowest listed size, wiping and resetting saved settings after each
 * attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Honor.UI;
using JG_Lib;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using Object = System.Object;


namespace Honor.Saving
{
   /// <summary>
   /// Pairs a display mode with the key string shown in the mode selector. Lookups compare the key,
   /// not the enum.
   /// </summary>
   [Serializable]
   public class SerializableFullScreenMode
   {
      public string key = "";
      public FullScreenMode mode;
      /// <summary>
      /// Uses the enum name as key. ExclusiveFullScreen therefore becomes "ExclusiveFullScreen",
      /// not the profile's "FullScreen", so a converted value matches a profile entry only where
      /// the two spellings agree, as "Windowed" does.
      /// </summary>
      public static implicit operator SerializableFullScreenMode(FullScreenMode mode)
      {
         return new SerializableFullScreenMode()
         {
            mode = mode,
            key = mode.ToString()
         };
      }
   }

   [CreateAssetMenu(fileName = "FullScreenModeSavableProfile",menuName = "JG_Lib/Data Storage/FullScreenModeSavableProfile")]
   public class FullScreenModeProfile : ScriptableObject
   {
      
      /// <summary>
      /// List order sets the option order in the selector. Keys should be unique because GetMode
      /// returns the first match. The "FullScreen" key must stay, since SettingsSaver's default for
      /// this setting uses it.
      /// </summary>
      [SerializeField] private List<SerializableFullScreenMode> modes = new List<SerializableFullScreenMode>()
      {
         new SerializableFullScreenMode()
         {
            key = "Windowed",
            mode = FullScreenMode.Windowed
         },
         new SerializableFullScreenMode()
         {
            key = "FullScreen",
            mode = FullScreenMode.ExclusiveFullScreen
         },
         new SerializableFullScreenMode()
         {
            key = "Borderless",
            mode = FullScreenMode.FullScreenWindow
         },
      };

      public List<SerializableFullScreenMode> GetModes => modes;

      /// <summary>
      /// Copies the keys in list order; the result becomes the selector's option texts.
      /// </summary>
      public string[] GetKeys()
      {
         var outVal = new string[modes.Count];
         for (var i = 0; i < modes.Count; i++)
         {
            outVal[i] = modes[i].key;
         }

         return outVal;
      }

      /// <summary>
      /// Linear search on the exact key. It returns null when nothing matches, so callers that read
      /// .mode need the key to exist.
      /// </summary>
      public SerializableFullScreenMode GetMode(string key)
      {
         return GetModes.Find(m => m.key == key);
      }
   }
   
   /// <summary>
   /// Runs once as a coroutine from Start and escalates through fallback resolutions while
   /// IsRunningAtBadRes keeps reporting true.
   /// </summary>
   public class ResolutionCorrector : MonoBehaviour
   {
      [SerializeField] private float timeBetweenAttempts = 0.2f;

      private IEnumerator Start()
      {
         int loops = 0;
         while (SerializableResolution.IsRunningAtBadRes())
         {  
            // Waits before every attempt and checks again, so a resolution that settles during the
            // delay ends the coroutine with no change.
            yield return new WaitForSeconds(timeBetweenAttempts);
            if (!SerializableResolution.IsRunningAtBadRes())
            {
               yield break;
            }
            // The loops counter picks the attempt. Step 0 uses the current display resolution;
            // steps 1–4 try 1920x1080, 1280x720, 1024x768 and 800x600; step 5 uses the first
            // listed resolution. Any pass after that logs and stops, and every attempt is followed
            // by another wait and check.
            if (loops == 0)
            {
               // Switches to windowed and yields a frame before reading currentResolution and
               // returning to exclusive full-screen.
               Screen.fullScreenMode = FullScreenMode.Windowed;
               yield return 0;
               var t = Screen.currentResolution;
               Screen.SetResolution(t.width,t.height,FullScreenMode.ExclusiveFullScreen);
               JG_Debugger.LogWarning("We Had A Bad Resolution,So We Corrected It By Current Display Resolution");
               loops++;
               RefreshSettingsSaver();
            }
            else if (loops == 1)
            {
               Screen.SetResolution(1920,1080,FullScreenMode.ExclusiveFullScreen);
               JG_Debugger.LogError("Failed To Correct Resolution, Please Report To Developers, Trying To Set To 1920x1080");
               loops++;
               RefreshSettingsSaver();
            }
            else if (loops == 2)
            {
               Screen.SetResolution(1280,720,FullScreenMode.ExclusiveFullScreen);
               JG_Debugger.LogError("Failed To Correct Resolution, Please Report To Developers, Trying To Set To 1280x720");
               loops++;
               RefreshSettingsSaver();
            }
            else if (loops == 3)
            {
               Screen.SetResolution(1024,768,FullScreenMode.ExclusiveFullScreen);
               JG_Debugger.LogError("Failed To Correct Resolution, Please Report To Developers, Trying To Set To 1024x768");
               loops++;
               RefreshSettingsSaver();
            }
            else if (loops == 4)
            {
               Screen.SetResolution(800,600,FullScreenMode.ExclusiveFullScreen);
               JG_Debugger.LogError("Failed To Correct Resolution, Please Report To Developers, Trying To Set To 800x600");
               loops++;
               RefreshSettingsSaver();
            }
            else if (loops == 5)
            {
               JG_Debugger.LogError("We Had A Bad Resolution For A Second Time, Before Giving Up, Must Investigate !");
               var t = SerializableResolution.GetLowestResolution();
               Screen.SetResolution(t.x,t.y,FullScreenMode.ExclusiveFullScreen); 
               loops++;
               RefreshSettingsSaver();
            }
            else
            {
               JG_Debugger.LogError("All Attempts To Fix Resolution Failed, Report To Developers");
               break;
            }
         }
      }

       /// <summary>
       /// Deletes the settings file, then applies defaults to every savable, including the
       /// resolution default taken from Screen.currentResolution. It does nothing when no
       /// SettingsSaver exists.
       /// </summary>
       private void RefreshSettingsSaver()
       {
         if (SettingsSaver.instance)
         {
            SettingsSaver.instance.DeleteAllData();
            SettingsSaver.instance.ResetToDefaults();
         }
       }
   }
   public class S_FullScreenMode : SettingSavable
   {

      #region FullScreen Savable Settings

      [Header("FullScreen Savable Settings")]
      [SerializeField] private FullScreenModeProfile profile;
      /// <summary>
      /// The resolution selector and its savable form the row that this mode locks or refreshes.
      /// </summary>
      [SerializeField] private SwitchSelect resolutionSelect;
      [SerializeField] private S_Resolution resolutionSavable;
      private SwitchSelect switchSelect;

      #endregion
      protected override void Reset()
      {
         base.Reset();
         // The Setting value lets SettingsSaver.GetDefVal choose this setting's default.
         setting = Setting.FullScreenMode;
      }

      /// <summary>
      /// Guards Init, so Awake, OnEnable, CaptureState and RecoverState can each call it in any
      /// order while the listener is added only once.
      /// </summary>
      private bool wasInit = false;
      protected override void Awake()
      {
         base.Awake();
         Init();
      }

      protected override void OnEnable()
      {
         base.OnEnable();
         Init();
         // Reapplies the resolution row state on each enable, because OnValUpdated does nothing
         // while the object is inactive.
         OnValUpdated(switchSelect.GetCurrNonLocalizedVal());
      }

      public override object CaptureState()
      {
         Init();
         var val = switchSelect.GetCurrNonLocalizedVal();
         // Saves the whole profile entry (key and mode). The result is null if the current text
         // matches no key.
         return profile.GetMode(val);
      }
      public override void RecoverState(object data)
      {
         Init();
         var scrMode = FileSaver.JToObject<SerializableFullScreenMode>(data);
         // Only the stored key is used to restore the selection; the stored mode is not read.
         switchSelect.SetValByNonLocalized(scrMode.key);
      }
      private void Init()
      {
         if (wasInit) return;
         wasInit = true;
         switchSelect = GetComponent<SwitchSelect>();
         // Option texts are shown localized, but lookups and saves use the non-localized key.
         switchSelect.SetUseLocalizedText(true);
         switchSelect.UpdateTexts(profile.GetKeys());
         switchSelect.onValUpdatedNonLocalized.AddListener(OnValUpdated);
         // Applies the initial selection to the resolution row at once.
         OnValUpdated(switchSelect.GetCurrNonLocalizedVal());
      }

      private void OnValUpdated(string nonLocalizedVal)
      {
         // Skipped while inactive in the hierarchy; OnEnable repeats the call later.
         if (!gameObject.activeInHierarchy)return;
         this.InvokeDelayed(1,() =>
         {
            var mode = profile.GetMode(nonLocalizedVal).mode;
            // FullScreenWindow locks the resolution selector. While it is locked,
            // S_Resolution.CaptureState saves the live display resolution instead of the
            // selection.
            bool isBorderLess = mode == FullScreenMode.FullScreenWindow;
            resolutionSelect.IsInteractable = !isBorderLess;
            if (mode == FullScreenMode.FullScreenWindow)
            {
               var res = SerializableResolution.GetCurrentSerializableResolution();
               resolutionSavable.RefreshUIByCurrentRes();
            }
            else
            {
               // Other modes unlock the selector and reload the saved resolution into it.
               resolutionSavable.RefreshUIBySavedRes();
            }
         });
      }
   }
}
