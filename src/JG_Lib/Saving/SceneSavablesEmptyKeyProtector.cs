using JG_Lib.Saving;
using UnityEngine;

namespace JG_Lib.Saving
{
    /// <summary>
    /// Used While in edidtor mode, to check that we did not have issues with empty keys
    /// </summary>
    [ExecuteAlways]
public class SceneSavablesEmptyKeyProtector : MonoBehaviour
{
    private void OnEnable()
    {
        if (Application.isPlaying) return;
            // Skips scenes that have never been saved, because their path is empty.
            if (string.IsNullOrEmpty(gameObject.scene.path)) return;
            ProcessAllSceneSavables();
        }

    private void OnDisable()
    {
            if (Application.isPlaying) return;
            if (string.IsNullOrEmpty(gameObject.scene.path)) return;
            ProcessAllSceneSavables();
        }

    private void ProcessAllSceneSavables()
    {
            // Searches every loaded scene, including inactive objects.
            var allSavables = FindObjectsOfType<SceneSavable>(true);
            foreach (var item in allSavables)
            {
                item.Edi_TryFixEmptyKey(false);
            }
    }
}
}
