/*
 * Serializable identifier that pairs an ID mode with a string, and ToString returns only the
 * string. The static S_ checks compare raw ints against the enum values, so they also work on a
 * mode stored as an int.
 */
using UnityEngine;

namespace JG_Lib
{
    [System.Serializable]
    public class StringGuid
    {
        /// <summary>
        /// Checks compare the int value of each member, so reordering members changes which stored
        /// values match each mode.
        /// </summary>
        public enum IDType
        { AutoGenerate, ObjName, Custom, SceneAndObjName,SceneObjNameAndType}

        [Tooltip("AutoGenerate mode supports only scene objects, and scriptable objects")]
        public IDType idType;

        public string uniqueIdentifier = "";

        public bool IsAutoGenerate()
        {
            return S_IsAutoGenerate((int)idType);
        }

        public bool IsObjName()
        {
            return S_IsObjName((int)idType);
        }

        public static bool S_IsSceneAndObjName(int id)
        {
            return id == ((int)IDType.SceneAndObjName);
        }

        public static bool S_IsSceneObjNameAndType(int id)
        {
            return id == ((int)IDType.SceneObjNameAndType);
        }

        public static bool S_IsAutoGenerate(int id)
        {
            return id == ((int)IDType.AutoGenerate);
        }

        public static bool S_IsObjName(int id)
        {
            return id == ((int)IDType.ObjName);
        }

        public override string ToString()
        {
            return uniqueIdentifier;
        }
    }
}
