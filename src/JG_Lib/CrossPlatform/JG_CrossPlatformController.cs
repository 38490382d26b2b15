/*
 * Picks and starts the platform backend. In Start, the Steam setting creates the backend from a
 * Resources prefab and takes its platform interface, and the other settings leave no backend.
 * Initialization, when there is a backend, fires onInitialized and then a game event carrying the
 * resulting state; with no backend it raises the game event with 0.
 */
using System;
using JG_Lib.Achievments;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JG_Lib.CrossPlatform {
    public class JG_CrossPlatformController : Singleton<JG_CrossPlatformController> {

        [SerializeField] bool initializeOnStart = true;
        [SerializeField] PlatformType platformType;
        [SerializeField] bool dontDestrlyOnLoad = true;

        [SerializeField] JG_GameEventInt E_OnFinishedInitialization;

        ICrossPlatformController platform;

        public ICrossPlatformController GetActivePlatform => platform;

        /// <summary>
        /// True only when there is a backend and its state reports initialized. The bridges check
        /// this because onInitialized also fires after a failed start.
        /// </summary>
        public bool IsInitialized => GetActivePlatform != null && GetActivePlatform.GetState == CrossPlatformState.Initialzied;

        public event Action<ICrossPlatformController> onInitialized;



        // Start is called before the first frame update
        void Start() {

            if (platformType == PlatformType.Steam) {

                GameObject steamControl = Instantiate(Resources.Load<GameObject>("JG_SteamController"), this.transform);
                platform = steamControl.GetComponent<ICrossPlatformController>();

            }

            if (initializeOnStart) {
                InitializeControllers();
            }

            if (dontDestrlyOnLoad) {
                DontDestroyOnLoad(this.gameObject);
            }


        }

        public void InitializeControllers() {

            if (platform == null) {
                // With no backend, listeners of the C# event are never told; only the game event
                // is raised.
                E_OnFinishedInitialization?.Raise(0);//Failed To Initialize;
                return;
            }

            platform.Initialzie(() => {

                onInitialized?.Invoke(GetActivePlatform);
                E_OnFinishedInitialization?.Raise((int)(GetActivePlatform.GetState));

            });

        }

        public void DeInitializeControllers() {

            if (platform == null) return;

            platform.DeInitialize();
        }

        public enum PlatformType {
            Plain,
            Steam,
            XBOX,
            NintendoSwitch,
        }
    }
}
