/*
 * Editor helper that, from the context menu, logs a warning for each active transform on the
 * "CombatFloor" layer, then the number checked. If no layer has that name, NameToLayer returns -1
 * and nothing matches.
 */
using System.Linq;
using UnityEngine;

namespace WellaNor.Utility
{
    public class StuffFinder : MonoBehaviour
    {
        [SerializeField] private string assetsDirToSearch="Assets/";
        
        [SerializeField] private string filter="t:GameObject";
        [ContextMenu("FindStuffInScene")]
        public void FindStuffInScene()
        {
            var transforms = FindObjectsOfType<Transform>().ToList();

            foreach (var t in transforms)
            {
                if (t.gameObject.layer == LayerMask.NameToLayer("CombatFloor"))
                {
                    Debug.LogWarning(t,t);
                }
            }
            
            Debug.LogWarning("Searched :: "+transforms.Count);

        }

        [ContextMenu("FindStuffInAssets")]
        public void FindStuffInAssets()
        {
        }
    }
}
