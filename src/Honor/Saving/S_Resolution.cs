/*
 * Builds the list of selectable screen resolutions and persists the chosen one.
 * SerializableResolution holds a width, a height and a "WxH" text; its static helpers read
 * Screen.resolutions, keep one entry per size at the current refresh rate, and report whether the
 * display is below the first such size. S_Resolution fills its SwitchSelect with those texts and
 * saves the selected entry, or the live display resolution while the selector is locked. On
 * restore it falls back to the current display resolution when the saved one is not listed.
 */
using System.Collections.Generic;
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;

namespace Honor.Saving
{
    /// <summary>
    /// t is the text compared against option texts, so it must equal width + "x" + height exactly;
    /// for example, 1920 and 1080 give "1920x1080".
    /// </summary>
    [System.Serializable]
    public class SerializableResolution
    {
        public int x = 1600;
        public int y = 900;
        public string t = "1600x900";

        public SerializableResolution()
        {
            
        }

        public SerializableResolution(int x, int y, string t)
        {
            this.t = t;
            this.x = x;
            this.y = y;
        }

        public SerializableResolution(Resolution resolution)
        {
            x = resolution.width;
            y = resolution.height;
            t = x+"x"+y;
        }

        /// <summary>
        /// Support is decided by text match alone, against a list rebuilt from Screen.resolutions
        /// on each call.
        /// </summary>
        public static bool IsSupportedResolution(SerializableResolution res)
        {
            var serRes = GetSerializableResolutions(out var texts);
            return texts.Contains(res.t);
        }

        public static SerializableResolution GetCurrentSerializableResolution()
        {
            var currRes = Screen.currentResolution;
            SerializableResolution serRes = new SerializableResolution();
            serRes.x = currRes.width;
            serRes.y = currRes.height;
            serRes.t = serRes.x.ToString() + "x" + serRes.y;
            return serRes;
        }

        /// <summary>
        /// Returns the first filtered entry and relies on the order of Screen.resolutions. An empty
        /// list makes the index throw.
        /// </summary>
        public static SerializableResolution GetLowestResolution()
        {
	        var possibleResolutionsTexts = new List<string>();
	        var serializableResolutions = GetSerializableResolutions(out possibleResolutionsTexts);
	        return serializableResolutions[0];
        }

        /// <summary>
        /// The display counts as bad when its current width is below the first listed width. For
        /// example, a list starting at 800x600 with a current width of 640 gives true. Height is
        /// not compared.
        /// </summary>
        public static bool IsRunningAtBadRes()
        {
	        var possibleResolutionsTexts = new List<string>();
	        var serializableResolutions = GetSerializableResolutions(out possibleResolutionsTexts);
	        // An empty filtered list is logged along with every reported resolution, and it counts
	        // as bad only in the editor.
	        if (serializableResolutions.Count == 0)
	        {
                serializableResolutions = GetSerializableResolutions(out possibleResolutionsTexts);
                foreach (var res in Screen.resolutions)
                {
                    Debug.Log("We Have this? " + GetFullStringOfResolution(res));
                }
                JG_Debugger.LogError("All Resolutions Are Zero ? "+GetFullStringOfResolution(Screen.currentResolution));
		        if (Application.isEditor)
		        {
			        return true;
		        }
		        
		        return false;
	        }
	        else
	        {
		        var lowestRes = serializableResolutions[0];
		        if (Screen.currentResolution.width < lowestRes.x)
		        {
			        return true;
		        }
	        }
	        return false;
        }

        /// <summary>
        /// Removes duplicates by "WxH" text and keeps only modes whose refresh rate equals the
        /// current one, so each size appears once. The texts list runs parallel to the returned
        /// list, index for index.
        /// </summary>
        public static List<SerializableResolution> GetSerializableResolutions(out List<string> resolutionsTexts)
        {
	       var resolutions = Screen.resolutions;
	        resolutionsTexts = new List<string>();
	        var vals = new List<SerializableResolution>();
	        for (int i = 0; i < resolutions.Length; i++)
	        {
		        var currRes = resolutions[i];
		        string tex = currRes.width + "x" + currRes.height;
		        
		        if (!resolutionsTexts.Contains(tex))
		        {
			        // If a size's first listed mode has another refresh rate, its text is not
			        // added yet, so a later mode of the same size at the matching rate is still
			        // accepted.
			        if (AreRatiosEqual(currRes.refreshRateRatio,Screen.currentResolution.refreshRateRatio))
			        {
				        resolutionsTexts.Add(tex);
				        vals.Add(new SerializableResolution(currRes));    
			        }
		        }
	        }

	        return vals;
        }

        /// <summary>
        /// Ratios match when numerator and denominator are both equal. A NaN value on either side
        /// also counts as a match. 60/1 against 120/1 gives false.
        /// </summary>
        private static bool AreRatiosEqual(RefreshRate a, RefreshRate b)
        {
	        if (a.denominator == b.denominator && a.numerator == b.numerator)
	        {
		        return true;
	        }

	        string t = "Need to test whether this is fine or not, found NaN in possible resolutions, is the game minimized?";
	        if (!Application.isEditor)
	        {
		        JG_Debugger.LogWarning(t);	
	        }
	        if (double.IsNaN(a.value) || double.IsNaN(b.value))
	        {
		        return true;
	        }
	        
	       
	        return false;
        }

        /// <summary>
        /// Formats as "(x,y)", which differs from the "WxH" form in t used for matching.
        /// </summary>
        public override string ToString() => "(" + x + "," + y + ")";

        private static string GetFullStringOfResolution(Resolution resolution) =>"(" + resolution.width + "," + resolution.height + ","+resolution.refreshRateRatio.value+")";
    }
    [RequireComponent(typeof(SwitchSelect))]
    public class S_Resolution : SettingSavable
    {

        [Header("Resolution Settings")]
        [SerializeField] private JG_GameEventGenericData E_OnRefreshedResUIBySavedState;
        protected override void Reset()
        {
            base.Reset();
            setting = Setting.Resolution;
        }
        private bool wasInit = false;
        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        private SwitchSelect select;
        
        /// <summary>
        /// Runs parallel to the selector's option texts and is rebuilt only in Init.
        /// </summary>
        private List<SerializableResolution> serResolutions = new List<SerializableResolution>();

        public override object CaptureState()
        {
            Init();
            // While the selector is locked, for example in borderless mode, the live display
            // resolution is saved instead of the selection.
            if(!select.IsInteractable)
            {
                return SerializableResolution.GetCurrentSerializableResolution();
            }
            string txt = select.GetCurrNonLocalizedVal();
            // Returns null if the current text matches no cached entry.
            return serResolutions.Find(s => s.t == txt);
        }

        public override void RecoverState(object data)
        {
            Init();
            var retVal = FileSaver.JToObject<SerializableResolution>(data);
            // An unsupported saved value is replaced in the store by the current display
            // resolution, and a re-spread is scheduled for the next frame. That re-spread calls
            // RecoverState again with the replacement, while this call still passes the loaded
            // text to the selector.
            if (!SerializableResolution.IsSupportedResolution(retVal))
            {
                var res = Screen.currentResolution;
                SettingsSaver.instance.Saver.WriteVar(GetKey(),new SerializableResolution(res));
                SettingsSaver.instance.SpreadDataFromFileAtNextFrame();
                JG_Debugger.LogWarning("Loaded A Resolution That Is Not Supported, Falling Back To Current Resolution");
            }
            
            select.SetValByNonLocalized(retVal.t);
        }

        public void RefreshUIByCurrentRes()
        {
            select.SetValByNonLocalized(SerializableResolution.GetCurrentSerializableResolution().t);
        }
        public void RefreshUIBySavedRes()
        {
            // Reads this key from SettingsSaver's cached lastSettings, not from the file. The
            // dictionary indexer throws if the key is absent.
            RecoverState(SettingsSaver.instance.lastSettings[GetKey()]);
            E_OnRefreshedResUIBySavedState.Raise(SettingsSaver.instance.lastSettings);
        }
        
        private void Init()
        {
            if (wasInit) return;
            wasInit = true;
            select = GetComponent<SwitchSelect>();
            List<string> possibleResolutionsTexts;
            serResolutions = SerializableResolution.GetSerializableResolutions(out possibleResolutionsTexts);
            select.SetUseLocalizedText(false);
            // Raw "WxH" texts are used, with localization turned off.
            select.UpdateTexts(possibleResolutionsTexts.ToArray());
        }
    }
}
