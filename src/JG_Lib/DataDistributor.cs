/*
 * Holds data meant for one named scene and passes it to the saver's SpreadDataRecursively once
 * that scene arrives as the new scene in OnSceneChanged. Setup must supply the owning
 * MonoBehaviour and the saver before any scene change reaches this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JG_Lib.Saving;
using UnityEngine;
using JG_Lib;
using UnityEngine.SceneManagement;

namespace JG_Lib
{
    [Serializable]
    public class DataDistributor
    {
        [Header("ReadOnly")]
        [SerializeField] string targetSceneName = "";

        Dictionary<string, object> targetData;

        MonoBehaviour owner;

        Coroutine delayedApplyCoro;

        SimpleSaver saver;

        public void RequestDataSpreadToScene(Dictionary<string, object> data, string sceneName)
        {
            targetData = data;
            targetSceneName = sceneName;
        }

        public void OnSceneChanged(Scene start, Scene end)
        {
            if (string.IsNullOrEmpty(targetSceneName))
            {
                return;
            }

            if (targetSceneName != end.name)
            {
                return;
            }

            if (targetData == null || targetData.Count == 0)
            {
                return;
            }

            // A request stays pending through scene changes whose new scene has a different name,
            // and is applied only when the names match.
            owner.BeginCoro(ref delayedApplyCoro, DelayedApplyData(), true);
        }


        IEnumerator DelayedApplyData()
        {
            saver.SpreadDataRecursively<SceneSavable>(targetData);

            // Clearing the request after spreading makes it one-shot, so entering the same scene
            // again later does not reapply the data.
            targetSceneName = "";
            targetData = null;
            delayedApplyCoro = null;

            yield return 0;
        }

        public void Setup(MonoBehaviour levelsManager, SimpleSaver saver)
        {
            owner = levelsManager;
            this.saver = saver;
        }
    }
}
