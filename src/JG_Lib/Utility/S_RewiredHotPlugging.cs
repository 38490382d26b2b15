using UnityEngine;
using Honor.Saving;

namespace JG_Lib.Utility
{
    /// <summary>
    /// js a class with xth to call on JG_RewiredEvents's callbacks in the editor
    /// </summary>
    public class S_RewiredHotPlugging : MonoBehaviour
    {
        /// <summary>
        /// A new controller reloads saved settings, so its mappings are applied.
        /// </summary>
        public void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            SettingsSaver.instance.SpreadDataFromFile();
        }

        public void OnControllerPreDisconnected(ControllerStatusChangedEventArgs args)
        {
            // Settings are saved before the device leaves, while its data can still be read.
            SettingsSaver.instance.SaveData();
        }

        public void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
        }
    }
}
