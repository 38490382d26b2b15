/*
 * Stores AI variables as a serializable list of AIVar entries searched linearly by key, with typed
 * getters, setters and cloning. Typed reads need both the key and the stored varType to match,
 * while HasVar, Remove and the setters look only at the key. Setters fetch the existing entry by
 * index, write the one field for their type, and pass it to SetVar, which stamps the type and
 * either appends (index -1) or replaces in place. GetClone gives a copy whose list and AIVar
 * entries are new objects, which is how the Mono and SO wrappers keep profiles and snapshots
 * independent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using JG_Lib.Utility;

namespace JG_Lib.AI
{


    [Serializable]
    public class AIDataObjectPlain
    {
        /// <summary>
        /// Order matters: HasVar returns the first matching index and GetVar the first matching
        /// entry.
        /// </summary>
        public List<AIVar> objVariables = new List<AIVar>();

        /// <summary>
        /// Channel name passed to JG_Debugger for every missing-variable warning.
        /// </summary>
        public static string debuggerChannel => "AI_Data";

        #region access

        public AIVar this[string key]
        {
            get { return GetVar(key); }
        }

        public AIVar this[string key, AIVar.AIVarType t]
        {
            get { return GetVar(key, t); }
        }

        /// <summary>
        /// val is preset before the lookup so callers get a defined value on a miss. The method
        /// then returns false and logs a warning.
        /// </summary>
        public bool GetBool(string key, out bool val) //gets bool
        {
            val = false;
            AIVar var = GetVar(key, AIVar.AIVarType.Bool);
            if (var != null)
            {
                val = var.b;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }
        public bool GetInt(string key, out int val)
        {
            val = 1;
            AIVar var = GetVar(key, AIVar.AIVarType.Int);
            if (var != null)
            {
                val = var.i;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }
        public bool GetString(string key, out string val)
        {
            val = "";
            AIVar var = GetVar(key, AIVar.AIVarType.String);
            if (var != null)
            {
                val = var.s;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }
        public bool GetFloat(string key, out float val)
        {
            val = 3;
            AIVar var = GetVar(key, AIVar.AIVarType.Float);
            if (var != null)
            {
                val = var.f;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }

        /// <summary>
        /// A stored GO variable whose object is null still returns true. Only a missing key or a
        /// type mismatch returns false.
        /// </summary>
        public bool GetGO(string key, out GameObject val)
        {
            val = null;
            AIVar var = GetVar(key, AIVar.AIVarType.GO);
            if (var != null)
            {
                val = var.go;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }

        public bool GetVector3(string key, out Vector3 val)
        {
            val = new Vector3();
            AIVar var = GetVar(key, AIVar.AIVarType.Vector);
            if (var != null)
            {
                val = var.v;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }

        public bool GetQuaternion(string key, out Quaternion val)
        {
            // Identity is the miss value, matching the field initializer of AIVar.r.
            val = Quaternion.identity;
            AIVar var = GetVar(key, AIVar.AIVarType.Quat);
            if (var != null)
            {
                val = var.r;
                return true;
            }

            LogCantFindVar(key, val);
            return false;
        }
       

        /// <summary>
        /// These forms drop the found flag, so a miss and a stored default look the same to the
        /// caller. The miss is still logged.
        /// </summary>
        public bool GetBool(string key)
        {
            GetBool(key, out bool v);
            return v;
        }
        public int GetInt(string key)
        {
            GetInt(key, out int v);
            return v;
        }
        public float GetFloat(string key)
        {
            GetFloat(key, out float v);
            return v;
        }
        public string GetString(string key)
        {
            GetString(key, out string v);
            return v;
        }
        public GameObject GetGO(string key)
        {
            GetGO(key, out GameObject v);
            return v;
        }
        public Vector3 GetVector3(string key)
        {
            GetVector3(key, out Vector3 v);
            return v;
        }
        public Quaternion GetQuaternion(string key)
        {
            GetQuaternion(key, out Quaternion v);
            return v;
        }

        /// <summary>
        /// Returns the first entry with the key regardless of type, or null when none matches.
        /// </summary>
        public AIVar GetVar(string key)
        {
            foreach (AIVar v in objVariables)
            {
                if (v.key == key)
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// Both type and key must match. E.g. after SetFloat("hp", 2) on a key first made by
        /// SetInt, GetVar("hp", Int) returns null and GetInt misses.
        /// </summary>
        public AIVar GetVar(string key, AIVar.AIVarType ofType)
        {
            foreach (AIVar v in objVariables)
            {
                if (v.varType == (int)ofType)
                {
                    if (v.key == key)
                    {
                        return v;
                    }
                }
            }
            return null;
        }

        public bool HasVar(string key) => HasVar(key, out int i);

        /// <summary>
        /// index is the first position whose key matches, or -1 from FindIndex, which SetVar reads
        /// as append.
        /// </summary>
        public bool HasVar(string key, out int index)
        {
            index = objVariables.FindIndex(o => o.key == key);

            return index >= 0;
        }

        /// <summary>
        /// Removes only the first entry with the key.
        /// </summary>
        public bool Remove(string key)
        {
            if (!HasVar(key, out int i))
                return false;
            objVariables.RemoveAt(i);
            return true;
        }

        /// <summary>
        /// The existing entry is reused, so fields for other types keep their old values while
        /// varType switches to GO. E.g. on an empty list, SetGO("target", g) makes a new AIVar, i
        /// is -1, and the entry is appended.
        /// </summary>
        public void SetGO(string key, GameObject go)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.key = key;
            a.go = go;
            SetVar(a, AIVar.AIVarType.GO, i);
        }

        /// <summary>
        /// Unlike the setters, this never overwrites an existing key.
        /// </summary>
        public void CreateBool(string key, bool b)
        {
            if (HasVar(key))
                return;
            AIVar a = new AIVar();
            a.key = key;
            a.b = b;
            a.varType = (int)AIVar.AIVarType.Bool;
            objVariables.Add(a);
        }

        public void SetBool(string key, bool b)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.b = b;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Bool, i);
        }

        public void SetVector2Int(string key, Vector2Int vec)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.v2i = vec;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Vector2Int, i);
        }

        public void SetVector3(string key, Vector3 vec)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.v = vec;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Vector, i);
        }

        /// <summary>
        /// The index is named infoIndex because i is already the value parameter.
        /// </summary>
        public void SetInt(string key, int i)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int infoIndex))
            {
                a = objVariables[infoIndex];
            }
            a.i = i;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Int, infoIndex);
        }

        /// <summary>
        /// Like CreateBool, this skips existing keys. varType is never assigned here and keeps its
        /// field default of 0, which is Float as the first AIVarType member.
        /// </summary>
        public void CreateFloat(string key, float f)
        {
            if (HasVar(key))
                return;
            AIVar a = new AIVar();
            a.key = key;
            a.f = f;
            objVariables.Add(a);
        }

        public void SetFloat(string key, float f)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.f = f;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Float, i);
        }

        public void SetString(string key, string s)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.s = s;
            a.key = key;
            SetVar(a, AIVar.AIVarType.String, i);
        }

        public void SetQuaternion(string key, Quaternion q)
        {
            AIVar a = new AIVar();
            if (HasVar(key, out int i))
            {
                a = objVariables[i];
            }
            a.r = q;
            a.key = key;
            SetVar(a, AIVar.AIVarType.Quat, i);
        }

        /// <summary>
        /// Stamps the type onto v, then appends when index is -1 or overwrites that slot. An index
        /// outside the list throws from the List indexer.
        /// </summary>
        public void SetVar(AIVar v, AIVar.AIVarType varType, int index)
        {
            v.varType = (int)varType;
            if (index == -1)
            {
                objVariables.Add(v);
            }
            else
                objVariables[index] = v;
        }

        #endregion

        #region ctor
        /// <summary>
        /// MemberwiseClone copies fields, then the list is rebuilt with AIVar.GetClone per entry,
        /// so the copy shares no list or entry with the source. GameObject and Component references
        /// inside entries are still shared.
        /// </summary>
        public virtual AIDataObjectPlain GetClone()
        {
            AIDataObjectPlain d = MemberwiseClone() as AIDataObjectPlain;

            d.objVariables = new List<AIVar>();
            for (int i = 0; i < objVariables.Count; i++)
            {
                d.objVariables.Add(objVariables[i].GetClone());
            }
            return d;
        }
        public AIDataObjectPlain Clone()
        {
            return GetClone();
        }
        #endregion

        #region debuggers
        /// <summary>
        /// Logs at Warning level on debuggerChannel, including the value the caller will receive.
        /// </summary>
        static void LogCantFindVar(string key, object val)
        {
            JG_Debugger.Log($"Could not find, variable of key {key} :: returning def val :: {val}", null, JG_Debugger._DebugLevel.Warning, debuggerChannel);
        }
        #endregion


    }
}
