/*
 * Keeps an AIDataObjectPlain in an asset that AIDataObjectMono.UpdateData clones as a run-time
 * profile, and forwards part of its keyed accessors to that data. There are no int or string
 * getters, and setters cover only GO, bool, Vector3, float and quaternion.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.AI
{
    [CreateAssetMenu(menuName = "JG_Lib/Data Storage/AIDataObject")]
    public class AIDataObjectSO : ScriptableObject
    {

        /// <summary>
        /// Edits through the forwarding setters change the asset's own object, while
        /// AIDataObjectMono only ever applies a clone of it.
        /// </summary>
        public AIDataObjectPlain data = new AIDataObjectPlain();

        #region access


        public AIVar this[string key]
        {
            get { return data[key]; }
        }

        public AIVar this[string key, AIVar.AIVarType t]
        {
            get { return data[key, t]; }
        }

        /// <summary>
        /// Typed reads return false and log when the key is absent or stored under another type.
        /// </summary>
        public bool GetBool(string key, out bool val) => data.GetBool(key,out val);
        public bool GetFloat(string key, out float val) => data.GetFloat(key, out val);
        public bool GetGO(string key, out GameObject val) => data.GetGO(key, out val);
        public bool GetVector3(string key, out Vector3 val) => data.GetVector3(key, out val);
        public bool GetQuaternion(string key, out Quaternion val) => data.GetQuaternion(key, out val);

        public bool GetBool(string key) => data.GetBool(key);
        public float GetFloat(string key) => data.GetFloat(key);
        public GameObject GetGO(string key) => data.GetGO(key);
        public Vector3 GetVector3(string key) => data.GetVector3(key);
        public Quaternion GetQuaternion(string key) => data.GetQuaternion(key);


        public AIVar GetVar(string key) => data.GetVar(key);
        public AIVar GetVar(string key, AIVar.AIVarType ofType) => data.GetVar(key, ofType);

        /// <summary>
        /// Matches by key only, whatever the type.
        /// </summary>
        public bool HasVar(string key) => data.HasVar(key, out int i);

        public bool HasVar(string key, out int index) => data.HasVar(key, out index);

        public bool Remove(string key) => data.Remove(key);

        public void SetGO(string key, GameObject go) => data.SetGO(key, go);

        public void SetBool(string key, bool b) => data.SetBool(key, b);

        public void SetVector3(string key, Vector3 vec) => data.SetVector3(key, vec);

        public void SetFloat(string key, float f) => data.SetFloat(key, f);

        public void SetQuaternion(string key, Quaternion q) => data.SetQuaternion(key, q);

        #endregion

    }
}
