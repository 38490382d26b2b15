/*
 * Groups the active scene's MeshRenderers by the shader of each assigned material, logs every
 * shader with the names of the objects using it, and stores the groups in serTable for inspection.
 * Empty material slots are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JG_Lib;

namespace WellaNor.Utility
{
    public class UsedShadersScanner : MonoBehaviour
    {
        private void Reset()
        {
            tag = "EditorOnly";
        }

        [Serializable]
        public class ShaderToObjs
        {
            public Shader s;
            public string shaderName = "";
            public List< GameObject> objs = new List<GameObject>();

            public ShaderToObjs(Shader key, List<GameObject> value, string shaderName)
            {
                s = key;
                objs = value;
                this.shaderName = shaderName;
            }

            public ShaderToObjs() { }
        }


        /// <summary>
        /// Rebuilt from scratch by each scan; one entry per distinct shader.
        /// </summary>
        [SerializeField]private List<ShaderToObjs> serTable = new List<ShaderToObjs>();

        [ContextMenu("Scan Scene For Shaders")]
        public void ScanForShaders()
        {
            serTable.Clear();

            var objs = SceneManager.GetActiveScene().GetAllObjectsInScene<MeshRenderer>(true);
            Dictionary<Shader, List<GameObject>> shaderMapObjects = new Dictionary<Shader, List<GameObject>>();

            foreach (var o in objs)
            {
                foreach (var m in o.sharedMaterials)
                {
                    if (m == null)
                        continue;

                    var shad = m.shader;

                    // Keyed by shader reference, so materials sharing a shader feed the same list;
                    // a renderer with several such materials passes through AddToList once per
                    // material.
                    if (!shaderMapObjects.ContainsKey(m.shader))
                        shaderMapObjects.Add(shad, new List<GameObject>());

                    var temp = shaderMapObjects[shad];
                    temp.AddToList(o.gameObject);
                    shaderMapObjects[shad] = temp;
                }
            }

            foreach (var sm in shaderMapObjects)
            {
                // Each shader's header is logged as a warning before the plain log lines of its
                // object names.
                Debug.LogWarning("Shader  " + sm.Key.name + " :: Is Used In The Following");
                foreach (var o in sm.Value)
                {
                    Debug.Log(o.name);
                }
                serTable.Add(new ShaderToObjs(sm.Key, sm.Value, sm.Key.name));
            }
        }
    }
}
