/*
 * A ScriptableObject asset listing application names, each with a flag that ApplicationTracker
 * looks up by exact name, reads and writes.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Timer {

    [CreateAssetMenu(fileName = "New StringBoolList",menuName = "String Bool List")]
    public class AppsToSave : ScriptableObject
    {
        [System.Serializable]
        public class StringBoolPair
        {
            public string appString;
            public bool boolValue;
        }

        public StringBoolPair[] pairs;
    }
}
