/*
 * Holds an output path, a list of prefabs and a read-only list pairing GameObjects with meshes;
 * this class itself performs no mapping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WellaNor.Utility
{

    public class MapPrefabsToMeshes : MonoBehaviour
    {
        /// <summary>
        /// Tagging the object EditorOnly when the component is added or reset keeps it out of
        /// player builds.
        /// </summary>
        private void Reset()
        {
            tag = "EditorOnly";
        }

        [System.Serializable]
        public class GoMeshPair
        {
            public GameObject go;
            public Mesh mesh;

            public GoMeshPair() { }
            public GoMeshPair(GameObject go, Mesh mesh)
            {
                this.go = go;
                this.mesh = mesh;
            }
        }

        public string newMeshesPath = "";
        public List<GameObject> prefabs = new List<GameObject>();

        [Header("Read Only")]
        public List<GoMeshPair> pairs = new List<GoMeshPair>();
    }

}
