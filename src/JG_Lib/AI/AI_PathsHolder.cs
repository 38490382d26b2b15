/*
 * Lazily created singleton that holds the list of AI_Path components, so paths can be looked up by
 * GameObject name or cloned for a requester. On first init it collects every active path in the
 * scene. After that, paths add and remove themselves from their OnEnable and OnDisable.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.AI
{
    public class AI_PathsHolder : MonoBehaviour
    {
        public static AI_PathsHolder m_instance;

        public static AI_PathsHolder instance
        {
            get
            {
                if (!m_instance)
                {
                    var go = new GameObject(typeof(AI_PathsHolder).Name);
                    m_instance = go.AddComponent<AI_PathsHolder>();
                }
                return m_instance;
            }
        }

        public static bool hasInstace => m_instance;

        public List<AI_Path> paths = new List<AI_Path>();

        private bool wasInit;

        private void Awake()
        {
            TryInit();
        }

        private void TryInit()
        {
            if (wasInit)
            {
                return;
            }
            wasInit = true;
            paths = FindObjectsOfType<AI_Path>().ToList();
        }

        public void AddPath(AI_Path path)
        {
            // The check matters because the scene search in Awake may already have listed a path
            // that then registers itself.
            if (paths.Contains(path))
            {
                return;
            }
            paths.Add(path);
        }

        public void RemovePath(AI_Path path)
        {
            if (!paths.Contains(path))
            {
                return;
            }
            paths.Remove(path);
        }

        public AI_Path GetPath(string pathName)
        {
            TryInit();

            // Returns the first path whose GameObject name matches exactly, or null.
            return paths.Find(path => path.name == pathName);
        }

        public AI_Path DuplicatePath(string pathName, GameObject requester)
        {
            TryInit();

            var origin = GetPath(pathName);
            if (!origin)
            {
                return null;
            }

            // The copy keeps the original's parent and pose. Its own OnEnable registers it, so
            // later lookups can find it under the new name.
            var tempPath = Instantiate(origin, origin.transform.position, origin.transform.rotation, origin.transform.parent);
            tempPath.name = "Clone_" + origin.name + "_" + requester.name;
            return tempPath;
        }
    }
}
