/*
 * At Start, logs the name of every transform in the active scene whose layer is named lName, with
 * its object as context.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using JG_Lib;

namespace WellaNor.Utility
{
    public class FindLayerUsers : MonoBehaviour
    {
        public string lName= "LightsSelection";

        void Start()
        {
            foreach (var t in SceneManager.GetActiveScene().GetAllObjectsInScene<Transform>(true))
            {
                if (LayerMask.LayerToName(t.gameObject.layer) == this.lName)
                {
                    Debug.Log(t.name,t.gameObject);
                }
            }
        }
    }
}
