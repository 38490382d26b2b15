/*
 * Swaps materials across the scene's MeshRenderers using two parallel lists: a slot holding
 * oldMats[i] is set to newMats[i]. RevertMaterials runs the same pass with the lists swapped and
 * swaps them back afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib;

namespace WellaNor.Utility
{
    public class SharedMatsReplacer : MonoBehaviour
    {
        public List<Material> oldMats = new List<Material>();
        public List<Material> newMats = new List<Material>();

        public List<GameObject> ReplaceMaterials()
        {
            List<GameObject> objsContained = new List<GameObject>();

            var objs = gameObject.scene.GetAllObjectsInScene<MeshRenderer>(true);


            foreach (var r in objs)
            {
                for (int i = 0; i < r.sharedMaterials.Length; i++)
                {
                    var currMat = r.sharedMaterials[i];

                    // IndexOf finds the first match, so a material listed twice in oldMats maps to
                    // the newMats entry at its first position.
                    var ind = oldMats.IndexOf(currMat);

                    if (ind != -1)
                    {
                        // sharedMaterials hands back a copy of the array, so the copy is edited
                        // and assigned back as a whole.
                        var mats = r.sharedMaterials;
                        mats[i] = newMats[ind];
                        r.sharedMaterials = mats;


                        if (!objsContained.Contains(r.gameObject))
                            objsContained.Add(r.gameObject);
                    }
                }
            }

            return objsContained;
        }

        /// <summary>
        /// The reverse of ReplaceMaterials: newMats[i] goes back to oldMats[i]. Returns each changed
        /// object once.
        /// </summary>
        public List<GameObject> RevertMaterials()
        {
            SwapMaterials();
            List<GameObject> objsContained = ReplaceMaterials();
            SwapMaterials();
            return objsContained;
        }

        public void SwapMaterials()
        {
            // Exchanges the list references only; contents are not copied.
            var tempNewMat = newMats;
            newMats = oldMats;
            oldMats = tempNewMat;
        }
    }
}
