/*
 * Lists every GameObject in the active scene whose layer name equals l, storing them in serTable
 * and logging each name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JG_Lib;

namespace WellaNor.Utility
{
    public class UsedLayerScanner : MonoBehaviour
    {
        /// <summary>
        /// The EditorOnly tag keeps this scanning object out of player builds.
        /// </summary>
        private void Reset()
        {
            tag = "EditorOnly";
        }

        [SerializeField] private string l = "Default";
        [SerializeField] private List<GameObject> serTable = new List<GameObject>();

        [ContextMenu("Scan Scene For Objs")]
        public void ScanForObjs()
        {
            serTable.Clear();
            foreach (var t in SceneManager.GetActiveScene().GetAllObjectsInScene<Transform>(true))
            {
                bool contains = LayerMask.LayerToName(t.gameObject.layer) == l;
                if (contains)
                {
                    serTable.Add(t.gameObject);
                    // Passing the Transform as context lets clicking the log entry highlight the
                    // object.
                    Debug.Log(t.name, t);
                }
            }
        }
    }

}
