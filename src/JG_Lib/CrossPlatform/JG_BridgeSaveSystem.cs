/*
 * Uploads each save slot to the platform's cloud storage when SaveToCloud is called, keyed by the
 * slot name.
 */
using UnityEngine;
using JG_Lib.Saving;

namespace JG_Lib.CrossPlatform {
    [RequireComponent(typeof(JG_CrossPlatformController))]
    public class JG_BridgeSaveSystem : MonoBehaviour {

        JG_CrossPlatformController controller;

        void Awake() {
            controller = GetComponent<JG_CrossPlatformController>();
            controller.onInitialized += OnInitialized;
        }

        void OnEnable() {

        }

        private void Start() {

        }

        void OnDisable() {

        }

        private void OnDestroy() {

        }

        void OnInitialized(ICrossPlatformController platform) {

            bool active = controller.IsInitialized;

        }

        /// <summary>
        /// Slots whose file read fails are skipped, and the rest are sent with both their text and
        /// their bytes, leaving the platform to choose what to store. The active platform is called
        /// directly, so it must already be set.
        /// </summary>
        public void SaveToCloud() {

            Singleton<JG_SavingSystem>.instance.LoopThroughAllSlots((index, slotName, saver) => {

                ReadOperationResult result = saver.ReadDataFromFileAsOperation();

                if (result.isSuccessOperation == false) return;

                controller.GetActivePlatform.SaveTextToCloud(slotName, result.txt, result.bytes);
            });

        }

        public void LoadFromCloud() {

        }

    }
}
