using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

namespace JG_Lib.Utility
{
    public class ComplexSceneManager : Singleton<ComplexSceneManager>
    {
        [Header("Read Only")]
        [SerializeField] List<string> loadedScenes = new List<string>();
        readonly HashSet<string> loadingScenes = new HashSet<string>();

        protected override void Awake()
        {
            base.Awake();

            // Scenes open at startup count as loaded, so they are not loaded a second time.
            loadedScenes = GetScenesInManager();
        }

        public void LoadScenes(List<UnityEngine.Object> scenes, Action onCompleted)
        {
            StartCoroutine(LoadScenesGroup(scenes, onCompleted));
        }

        public void UnloadScenes(List<UnityEngine.Object> scenes, Action onCompleted)
        {
            StartCoroutine(UnloadScenesGroup(scenes, onCompleted));
        }

        #region i/o

        /// <summary>
        /// Scenes load one after another; onCompleted waits for all of them.
        /// </summary>
        private IEnumerator LoadScenesGroup(List<UnityEngine.Object> scenes, Action onCompleted)
        {
            // Iterate through all scenes and load them
            foreach (var scene in scenes)
            {
                yield return StartCoroutine(LoadScene(scene.name));
            }

            onCompleted?.Invoke();
        }

        private IEnumerator UnloadScenesGroup(List<UnityEngine.Object> scenes, Action onCompleted)
        {
            // Iterate through all scenes and unload them
            foreach (var scene in scenes)
            {
                yield return StartCoroutine(UnloadScene(scene.name));
            }

            onCompleted?.Invoke();
        }
        #endregion i/o

        #region banates

        public bool AreScenesLoaded(List<UnityEngine.Object> scenes)
        { // Act like Linq.All

            foreach (var scene in scenes)
            {
                if (!IsSceneLoaded(scene.name))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// This reads the manager's own list, which changes only after an operation finishes, so a
        /// scene still loading counts as not loaded.
        /// </summary>
        public bool IsSceneLoaded(string sceneName)
        {
            // unity is triggering the loaded, but we are not getting the info fast enough

            return loadedScenes.Contains(sceneName);
        }

        #endregion banates

        #region helpers

        public bool IsSceneInManager(string sceneName)
        {
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                var sn = SceneManager.GetSceneAt(i);
                if (sn.name == sceneName) return true;
            }
            return false;
        }

        public List<string> GetScenesInManager()
        {
            List<string> l = new List<string>();

            // Iterate through all currently loaded scenes
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                l.Add(scene.name);
            }

            return l;
        }

        IEnumerator LoadScene(string sceneName)
        {
            // Wait for a load of the same scene that is already running
            while (loadingScenes.Contains(sceneName))
                yield return 0;

            // Load the scene if it's not already loaded
            if (!IsSceneLoaded(sceneName))
            {
                loadingScenes.Add(sceneName);
                var operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

                while (!operation.isDone)
                    yield return 0;

                // Added only after isDone; a second load request made while this runs waits above.
                loadedScenes.Add(sceneName);
                loadingScenes.Remove(sceneName);
            }
        }

        IEnumerator UnloadScene(string sceneName)
        {
            // Unload the scene if it's loaded
            if (IsSceneLoaded(sceneName))
            {
                AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(sceneName);

                // Wait until the scene is fully unloaded
                yield return asyncUnload;

                // The name leaves the list only after the unload finishes.
                loadedScenes.Remove(sceneName);
            }
        }
        #endregion helpers
    }
}
