/*
 * Holds one keyed value in a tagged-union layout: a field per supported type, plus varType, an int
 * cast to AIVarType that says which field is meaningful. GetVal reads the field chosen by varType,
 * while the implicit operators read their own field regardless of the tag. GetClone makes a copy
 * whose actions collection is cloned too.
 */
using JG_Lib.Characters;
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace JG_Lib.AI
{

    /// <summary>
    /// Helps with dynamically creating types, saving variables, and then when reading them, instead of converting from string to other types
    /// or dealing with boxing and unboxing, we are using a type safe way to store values. The key field is what we use to read data, and 
    /// varType helps us know, what value in the struct we should read.
    /// </summary>
    [Serializable]
    public class AIVar
    {
        public string key = "AIVar";
        /// <summary>
        /// Stored as an int cast from AIVarType, so reordering or inserting enum members changes
        /// what saved values mean. 0 is Float.
        /// </summary>
        public int varType;

        public enum AIVarType
        {
            Float,
            Bool,
            GO,
            Vector,
            Quat,
            String,
            Vector2,
            Comp,
            Int,
            ActionsCollection,
            Vector2Int,
            Vector3Int,

        }

        /// <summary>
        /// Names of the AIVarType members, fetched again on every access.
        /// </summary>
        public static List<string> typesNames => Extentions.GetEnumNames<AIVarType>();

        #region dataValues
        public GameObject go;
        public bool b;
        public float f;
        public Vector3 v;
        public Vector2 v2;
        /// <summary>
        /// Starts at identity rather than default(Quaternion), so an unset rotation is usable.
        /// </summary>
        public Quaternion r = Quaternion.identity;
        public string s = "";
        public Component comp;
        public int i;
        public Vector3Int v3i;
        public Vector2Int v2i;
        /// <summary>
        /// Allocated per instance, so every AIVar carries its own collection, which GetClone
        /// clones.
        /// </summary>
        public AIStateActionsCollection actions = new AIStateActionsCollection();
        #endregion

        #region getters
        /// <summary>
        /// The cast unboxes, so T must be exactly the stored type: GetVal&lt;float&gt;() on an Int
        /// variable throws InvalidCastException rather than converting.
        /// </summary>
        public T GetVal<T>() => (T)GetVal();

        /// <summary>
        /// Returns the zero value for the tag alone and ignores the stored fields. An unknown tag
        /// logs and returns f.
        /// </summary>
        public object GetDefVal()
        {
            AIVarType v = (AIVarType)varType;
            switch (v)
            {
                case AIVarType.Float:
                    return 0f;

                case AIVarType.Bool:
                    return false;

                case AIVarType.GO:
                    return null;

                case AIVarType.Vector:
                    return new Vector3(0, 0, 0);

                case AIVarType.Quat:
                    return Quaternion.identity;

                case AIVarType.String:
                    return "";

                case AIVarType.Vector2:
                    return new Vector2(0, 0);

                case AIVarType.Comp:
                    return null;

                case AIVarType.Int:
                    return 0;

                case AIVarType.ActionsCollection:
                    return new AIStateActionsCollection();
                case AIVarType.Vector2Int:
                    return new Vector2Int();
                case AIVarType.Vector3Int:
                    return new Vector3Int();
                default:
                    JG_Debugger.Log($"Undefined Var Type {v}", null, JG_Debugger._DebugLevel.Warning, "AI_Data");
                    return f;
            }
        }
        /// <summary>
        /// An unknown tag logs a warning and falls back to the float field.
        /// </summary>
        public object GetVal()
        {
            AIVarType v = (AIVarType)varType;
            switch (v)
            {
                case AIVarType.Float: return f;
                case AIVarType.Bool: return b;
                case AIVarType.GO: return go;
                case AIVarType.Vector: return this.v;
                case AIVarType.Quat: return r;
                case AIVarType.String: return s;
                case AIVarType.Vector2: return v2;
                case AIVarType.Comp: return comp;
                case AIVarType.Int: return i;
                case AIVarType.ActionsCollection: return actions;
                case AIVarType.Vector2Int: return v2i;
                case AIVarType.Vector3Int: return v3i;
                default:
                    JG_Debugger.Log($"Undefined Var Type {v}", null, JG_Debugger._DebugLevel.Warning, "AI_Data");
                    return f;
            }
        }
        #endregion

        public AIVar GetClone()
        {
            // MemberwiseClone copies the value fields and shares the go and comp references, so
            // only actions needs an explicit clone.
            var a = MemberwiseClone() as AIVar;
            a.actions = actions.GetClone();
            return a;
        }

        #region operators
        /// <summary>
        /// These conversions ignore varType, so converting a Bool variable to float yields f as
        /// stored.
        /// </summary>
        public static implicit operator GameObject(AIVar v) => v.go;
        public static implicit operator bool(AIVar v) => v.b;
        public static implicit operator float(AIVar v) => v.f;
        public static implicit operator Vector3(AIVar v) => v.v;
        public static implicit operator Vector2(AIVar v) => v.v2;
        public static implicit operator Quaternion(AIVar v) => v.r;
        public static implicit operator Component(AIVar v) => v.comp;
        public static implicit operator int(AIVar v) => v.i;
        public static implicit operator AIStateActionsCollection(AIVar v) => v.actions;
        public static implicit operator Vector2Int(AIVar v) => v.v2i;
        public static implicit operator Vector3Int(AIVar v) => v.v3i;


        #endregion
    }
}
