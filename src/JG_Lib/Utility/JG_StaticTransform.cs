/*
 * Hands out one shared Transform per name. It creates an empty GameObject the first time a name is
 * asked for, or when the cached object for that name has since been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public static class JG_StaticTransform
    {
        static Dictionary<string, Transform> transformDict = new Dictionary<string, Transform>();

        public static Transform GetTransform(string name)
        {
            if (transformDict.ContainsKey(name) && transformDict[name] != null)
                return transformDict[name];

            var newTransform = new GameObject(name).transform;
            transformDict[name] = newTransform;

            return newTransform;
        }
    }
}
