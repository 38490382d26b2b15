/*
 * Gives each group of renderers one shared, randomly chosen material, on Start by default or
 * whenever RandomizeMat is called.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib 
{
    public class MatsRandomizer : MonoBehaviour
    {
        [SerializeField] private bool randomizeOnStart = true;
        [SerializeField] private List<RenderersToMats> groups = new List<RenderersToMats>();

        private void Start()
        {
            if (randomizeOnStart) 
            {
                RandomizeMat();
            }
        }
        public void RandomizeMat()
        {
            foreach (var item in groups)
            {
                // The integer Random.Range excludes its upper bound, so three materials give index
                // 0, 1 or 2; a group with no materials makes this lookup throw.
                var randMat = item.mats[Random.Range(0, item.mats.Count)];
                foreach (var rend in item.rends)
                {
                    rend.material = randMat;
                }
            }
        }
        [System.Serializable]
        public class RenderersToMats 
        {
            public List<Renderer> rends = new List<Renderer>();
            public List<Material> mats = new List<Material>();
        }
    }
}
