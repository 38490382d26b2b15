/*
 * Describes AI variables as typed fields on components. Each subclass of AIVarDefinition<T>
 * carries a key, a fixed AIVarType and a default value. It converts implicitly to a fresh AIVar
 * for seeding an AIDataObjectPlain, and after Setup reads the live value back from an
 * AIDataObjectMono. ExtractDefsFromInst finds definitions by reflection over an object's public
 * instance fields, including arrays and List<T> of them, and overwrites each definition's key with
 * a name derived from its field. CollectVariables and AddVariablesIfNew in AIDataObjectMono
 * consume the resulting definitions.
 */
using JG_Lib.Characters;
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


namespace JG_Lib.AI
{
    [Serializable]
    public abstract class AIVarDefinition
    {
        /// <summary>
        /// Overwritten by ExtractDefsFromInst with the field name, or the field name plus an
        /// element index for collections.
        /// </summary>
        public string key;
        public AIVar.AIVarType VarType => varType;
        /// <summary>
        /// Each concrete subclass fixes this to the AIVarType whose field matches T, which the
        /// conversion below depends on.
        /// </summary>
        protected abstract AIVar.AIVarType varType { get; }
        /// <summary>
        /// Owner assigned by Setup. GetVal reads from it, so Setup must run before any value is
        /// read.
        /// </summary>
        protected AIDataObjectMono data { get; private set; }
        /// <summary>
        /// Boxed default value, which is null for reference types left unset.
        /// </summary>
        protected abstract object GetDefVal { get; }

        /// <summary>
        /// Builds a new AIVar rather than looking one up, so the result holds the default, not the
        /// current value. E.g. an AIVarFloatDef with valToCollect 3 becomes an AIVar with varType
        /// Float, f = 3 and the key copied.
        /// </summary>
        public static implicit operator AIVar(AIVarDefinition def)
        {
            AIVar a = new AIVar();
            a.varType = (int)def.VarType;
            a.key = def.key;
            // A null default skips the switch, leaving the AIVar field initializers in place, such
            // as an empty string for s.
            if (def.GetDefVal != null)
            {
                // Each cast unboxes GetDefVal to the type the tag names, which holds as long as
                // the subclass's T and varType agree.
                switch (def.VarType)
                {
                    case AIVar.AIVarType.Bool:
                        a.b = (bool)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Float:
                        a.f = (float)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.GO:
                        a.go = (GameObject)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Quat:
                        a.r = (Quaternion)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.String:
                        a.s = (string)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Vector:
                        a.v = (Vector3)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Vector2:
                        a.v2 = (Vector2)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Comp:
                        a.comp = (Component)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.Int:
                        a.i = (int)def.GetDefVal;
                        break;

                    case AIVar.AIVarType.ActionsCollection:
                        // Assigns the definition's collection object itself, so the AIVar and the
                        // definition share it until cloned.
                        a.actions = (AIStateActionsCollection)def.GetDefVal;
                        break;
                    case AIVar.AIVarType.Vector2Int:
                        a.v2i = (Vector2Int)def.GetDefVal;
                        break;
                    case AIVar.AIVarType.Vector3Int:
                        a.v3i = (Vector3Int)def.GetDefVal;
                        break;
                    // Reached only for values outside the listed AIVarType members, and the AIVar
                    // keeps its defaults.
                    default:
                        JG_Debugger.Log($"Undefined State, Please Investigate {def.VarType}", null, JG_Debugger._DebugLevel.Info, "AI_Data");
                        break;
                }

            }


            return a;
        }

#nullable enable
        public void Setup(AIDataObjectMono data)
        {
            this.data = data;
        }

        public static List<AIVarDefinition> ValidateDefinitions(MonoBehaviour? inst)
        {
            // Forwards to ExtractDefsFromInst unchanged.
            var defs = ExtractDefsFromInst(inst);

            return defs;
        }

        public static List<AIVarDefinition> ExtractDefsFromInst(object? inst)
        {
            // Only public instance fields are scanned, so private serialized fields and properties
            // are not.
            FieldInfo[] infos = inst.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);

            List<AIVarDefinition> collection = new List<AIVarDefinition>();
            foreach (var info in infos)
            {
                var t = info.FieldType;

                // A field typed as a single definition subclass. Array and list fields fail this
                // test and go to the else branch.
                if (t.IsSubclassOf(typeof(AIVarDefinition)))
                {
                    object v = info.GetValue(inst);

                    // A null field gets a new instance of its declared type, written back onto the
                    // object so the component keeps and serializes it. The declared type needs a
                    // parameterless constructor.
                    if (v is null)
                    {
                        v = Activator.CreateInstance(info.FieldType);//for serialization
                        info.SetValue(inst, v);
                        v = info.GetValue(inst);
                    }

                    AIVarDefinition def = v as AIVarDefinition;
                    // The key always becomes the field name, replacing any key set before.
                    def.key = info.Name;
                    collection.Add(def);
                }
                else
                {
                    // Every other public field is read so arrays and lists can be inspected, and
                    // null values are skipped.
                    var nonNullVal = info.GetValue(inst);
                    if (nonNullVal is null) continue;

                    if (t.IsArray)
                    {
                        Array arr = (Array)nonNullVal;

                        List<AIVarDefinition> arrDefs = new List<AIVarDefinition>();
                        int index = -1;
                        // index advances only on definition elements, so keys stay consecutive:
                        // elements [a, null, b] of a field named moves become moves_0 and moves_1.
                        for (int ind = 0; ind < arr.Length; ind++)
                        {
                            AIVarDefinition def = arr.GetValue(ind) as AIVarDefinition;

                            if (def != null)
                            {
                                index++;
                                def.key = info.Name + "_" + index;
                                arrDefs.Add(def);
                            }
                        }


                        if (arrDefs.Count > 0)
                            Extentions.AddList(collection, arrDefs);
                    }
                    // Checked separately from IsArray, but an array type is not generic, so at
                    // most one branch runs.
                    if (t.IsGenericType)
                    {
                        // Only List<T> is handled, and other generic collections are ignored.
                        if (t.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            List<AIVarDefinition> arrDefs = new List<AIVarDefinition>();

                            var li = nonNullVal as System.Collections.IEnumerable;

                            int index = -1;
                            // Here index counts every element, and the first element that is not a
                            // definition ends the scan: [a, b, null, c] yields _0 and _1, and c is
                            // never collected.
                            foreach (var val in li)
                            {
                                index++;
                                AIVarDefinition def = val as AIVarDefinition;
                                if (def is null)
                                {
                                    break;
                                }
                                def.key = info.Name + "_" + index;

                                arrDefs.Add(def);
                            }

                            if (arrDefs.Count > 0)
                                Extentions.AddList(collection, arrDefs);
                        }

                    }
                }
            }

            return collection;
        }
#nullable disable
    }



    /// <summary>
    /// Stores the default as valToCollect and reads the current value through the owner's data
    /// using the same key and type.
    /// </summary>
    [Serializable]
    public abstract class AIVarDefinition<T> : AIVarDefinition
    {
        public T valToCollect;

        protected override object GetDefVal => valToCollect;
        /// <summary>
        /// Leaves valToCollect at default(T). The subclasses' parameterless constructors chain
        /// here.
        /// </summary>
        public AIVarDefinition()
        {
            valToCollect = default(T);
        }
        protected AIVarDefinition(T valToCollect) => this.valToCollect = valToCollect;


        /// <summary>
        /// Looks up by key and this definition's type, returning null when the owner has no
        /// matching variable.
        /// </summary>
        protected AIVar GetVarFromData() => data.GetVar(key, varType);
        /// <summary>
        /// GetVal&lt;T&gt; unboxes, so T must match the stored type exactly.
        /// </summary>
        public T GetVal() => GetVarFromData().GetVal<T>();
    }



    #region Var Definitions
    [Serializable]
    public class AIVarFloatDef : AIVarDefinition<float>
    {
        public AIVarFloatDef() { }
        public AIVarFloatDef(float defVal) : base(defVal) { }
        /// <summary>
        /// Lets a field be declared as AIVarFloatDef speed = 3f, setting the default. The reverse
        /// conversion reads the live value from the owner and needs Setup.
        /// </summary>
        public static implicit operator AIVarFloatDef(float f) => new AIVarFloatDef(f);
        public static implicit operator float(AIVarFloatDef f) => f.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Float;
    }
    [Serializable]
    public class AIVarIntDef : AIVarDefinition<int>
    {
        public AIVarIntDef() { }
        public AIVarIntDef(int defVal) : base(defVal) { }
        public static implicit operator AIVarIntDef(int i) => new AIVarIntDef(i);
        public static implicit operator int(AIVarIntDef i) => i.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Int;
    }
    [Serializable]
    public class AIVarStringDef : AIVarDefinition<string>
    {
        public AIVarStringDef() { }
        public AIVarStringDef(string defVal) : base(defVal) { }
        public static implicit operator AIVarStringDef(string f) => new AIVarStringDef(f);
        public static implicit operator string(AIVarStringDef f) => f.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.String;
    }

    [Serializable]
    public class AIVarBoolDef : AIVarDefinition<bool>
    {
        public AIVarBoolDef() { }
        public AIVarBoolDef(bool defVal) : base(defVal) { }
        public static implicit operator AIVarBoolDef(bool b) => new AIVarBoolDef(b);
        public static implicit operator bool(AIVarBoolDef b) => b.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Bool;
    }

    [Serializable]
    public class AIVarGODef : AIVarDefinition<GameObject>
    {
        public AIVarGODef() { }
        public AIVarGODef(GameObject defVal) : base(defVal) { }
        public static implicit operator AIVarGODef(GameObject go) => new AIVarGODef(go);
        public static implicit operator GameObject(AIVarGODef go) => go.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.GO;
    }

    [Serializable]
    public class AIVarVectorDef : AIVarDefinition<Vector3>
    {
        public AIVarVectorDef() { }
        public AIVarVectorDef(float x, float y, float z) : base(new Vector3(x, y, z)) { }
        public AIVarVectorDef(Vector3 defVal) : base(defVal) { }

        public static implicit operator AIVarVectorDef(Vector3 v) => new AIVarVectorDef(v);
        public static implicit operator Vector3(AIVarVectorDef v) => v.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Vector;
    }

    [Serializable]
    public class AIVarVector2Def : AIVarDefinition<Vector2>
    {
        public AIVarVector2Def(float x, float y) : base(new Vector2(x, y)) { }
        public AIVarVector2Def() { }

        public AIVarVector2Def(Vector2 defVal) : base(defVal) { }
        public static implicit operator AIVarVector2Def(Vector2 def) => new AIVarVector2Def(def);
        public static implicit operator Vector2(AIVarVector2Def def) => def.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Vector2;
    }

    [Serializable]
    public class AIVarQuatDef : AIVarDefinition<Quaternion>
    {
        public AIVarQuatDef() { }
        public AIVarQuatDef(Quaternion defVal) : base(defVal) { }
        public static implicit operator AIVarQuatDef(Quaternion q) => new AIVarQuatDef(q);
        public static implicit operator Quaternion(AIVarQuatDef q) => q.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Quat;
    }

    [Serializable]
    public class AIVarCompDef : AIVarDefinition<Component>
    {
        public AIVarCompDef() { }
        public AIVarCompDef(Component defVal) : base(defVal) { }

        public static implicit operator AIVarCompDef(Component c) => new AIVarCompDef(c);
        public static implicit operator Component(AIVarCompDef c) => c.GetVal();
        protected override AIVar.AIVarType varType => AIVar.AIVarType.Comp;
    }

    #endregion
}
