/*
 * Wraps a serialized AIDataObjectPlain in a component so AI code can read and write typed
 * variables by key. At run time the whole variable set can be swapped for a copy of an
 * AIDataObjectSO asset's data. Init snapshots the component's data the first time Awake,
 * UpdateData or RestoreDataToAwakeState runs, so RestoreDataToAwakeState can undo later profile
 * swaps. Every getter and setter forwards to whatever object m_data holds at the moment of the
 * call. CollectVariables fills in variables declared as AIVarDefinition fields on child
 * components, and AddVariablesIfNew does the same for a given set of definitions.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using JG_Lib.Utility;
using WellaNor.Utility;


namespace JG_Lib.AI
{
    /// <summary>
    /// A collection of data, that can be overriden, through an SO, or can be overridden. Usefull for giving variables, to FSM states, and FSMs, abilities, actions, and then fetching them from code.
    /// </summary>
    public class AIDataObjectMono : MonoBehaviour
    {
        /// <summary>
        /// Live variable set. UpdateData and RestoreDataToAwakeState replace this reference, so
        /// code that cached the old object will not see later changes.
        /// </summary>
        public AIDataObjectPlain m_data = new AIDataObjectPlain();
        
        [Header("Editor Helper")]
        [Tooltip("Used only in editor to copy/paste data, and fill scriptable objects")]
        [ExposedScriptableObject]
        public AIDataObjectSO so;


        /// <summary>
        /// Last asset applied by UpdateData. It is compared there to skip reapplying the same
        /// profile, and RestoreDataToAwakeState clears it.
        /// </summary>
        [Header("Read Only")]
        [Tooltip("If we overrode the data at run time, it will be from this so, if this is null, we use what was put in the Component")]
        [SerializeField]
        AIDataObjectSO usedProfile;

        /// <summary>
        /// Clone of m_data taken by the first Init. It stays untouched because
        /// RestoreDataToAwakeState copies from it rather than handing it out.
        /// </summary>
        [SerializeField]
        AIDataObjectPlain dataOnAwake;

        /// <summary>
        /// Guards Init so the snapshot is taken once, even though three entry points call it.
        /// </summary>
        private bool wasInit = false;

        #region init
        private void Awake() => Init();
        #endregion


        #region access
        /// <summary>
        /// Reads through to m_data at call time, so every forwarder follows any replacement made by
        /// UpdateData.
        /// </summary>
        public AIDataObjectPlain data
        {
            get
            {

                return m_data;
            }
        }


        public AIVar this[string key]
        {
            get
            {
                return data[key];
            }
        }

        /// <summary>
        /// Matches both key and type, so a key stored under another type yields null.
        /// </summary>
        public AIVar this[string key, AIVar.AIVarType t]
        {
            get
            {
                return data[key, t];
            }
        }

        /// <summary>
        /// Each returns false and logs when no variable has both the key and the requested type,
        /// leaving a preset default in val.
        /// </summary>
        public bool GetBool(string key, out bool val) => data.GetBool(key, out val);
        public bool GetFloat(string key, out float val) => data.GetFloat(key, out val);
        public bool GetString(string key, out string val) => data.GetString(key, out val);
        public bool GetInt(string key, out int val) => data.GetInt(key, out val);
        public bool GetGO(string key, out GameObject val) => data.GetGO(key, out val);
        public bool GetVector3(string key, out Vector3 val) => data.GetVector3(key, out val);
        public bool GetQuaternion(string key, out Quaternion val) => data.GetQuaternion(key, out val);

        public bool GetBool(string key) => data.GetBool(key);
        public float GetFloat(string key) => data.GetFloat(key);
        public string GetString(string key) => data.GetString(key);
        public int GetInt(string key) => data.GetInt(key);
        public GameObject GetGO(string key) => data.GetGO(key);
        public Vector3 GetVector3(string key) => data.GetVector3(key);
        public Quaternion GetQuaternion(string key) => data.GetQuaternion(key);


        public AIVar GetVar(string key) => data.GetVar(key);
        public AIVar GetVar(string key, AIVar.AIVarType ofType) => data.GetVar(key, ofType);

        /// <summary>
        /// Key-only check, so the variable may be of any type.
        /// </summary>
        public bool HasVar(string key) => data.HasVar(key, out int i);
        public bool HasVar(string key, out int index) => data.HasVar(key, out index);

        /// <summary>
        /// Removes the variable, of key key
        /// </summary>
        public bool Remove(string key) => data.Remove(key);

        #endregion

        #region setters
        /// <summary>
        /// Setters overwrite the variable with the key whatever its type, switching it to the
        /// setter's type, or append a new one.
        /// </summary>
        public void SetGO(string key, GameObject go) => data.SetGO(key,  go);
        public void SetString(string key, string s) => data.SetString(key, s);
        public void SetBool(string key, bool b) => data.SetBool(key, b);
        public void SetVector2Int(string key, Vector2Int vec) => data.SetVector2Int(key, vec);
        public void SetVector3(string key, Vector3 vec) => data.SetVector3(key, vec);
        public void SetInt(string key, int i) => data.SetInt(key, i);
        public void SetFloat(string key, float f) => data.SetFloat(key, f);
        public void SetQuaternion(string key, Quaternion q) => data.SetQuaternion(key, q);

        #endregion

        #region update and data

        /// <summary>
        /// Appends a variable for each definition whose key is absent, using the definition's
        /// default value. Existing keys are left alone even if their type differs.
        /// </summary>
        public void AddVariablesIfNew(IEnumerable<AIVarDefinition> definitions)
        {
            foreach (AIVarDefinition def in definitions)
            {
                if (!data.HasVar(def.key, out int index))
                {
                    AIVar v = def;
                    // index is -1 here because HasVar failed, so SetVar appends.
                    data.SetVar(v, def.VarType, index);
                    Debug.LogWarning("Adding AIVariable OnSetup, Ensure, its added through inspector to AIDataObjectMono " + def.key + " :: " + name, gameObject);
                }
            }
        }

#nullable enable
        /// <summary>
        /// Finds all IAIDataObjectVarSource in children, and adds all AIDVarDefintions[] blocks found, on them, that don't currently exist int the dataObject,
        /// or overrides the currentvalue, if forceGetAllVars is true.
        /// </summary>
        public void CollectVariables(ref AIDataObjectPlain? dataToModify, bool forceGetAllVars)
        {
            // Passing true includes inactive children, so disabled sources still contribute
            // definitions.
            IAIDataObjectVarSource[] sources = this.GetComponentsInChildren<IAIDataObjectVarSource>(true);

            foreach (IAIDataObjectVarSource source in sources)
            {
                var defs = AIVarDefinition.ValidateDefinitions(source as MonoBehaviour);
                foreach (var def in defs)
                {
                    AIVar v = def;
                    int i = -1;
                    // The conversion copies def.key into v.key, so both lookups use the same key.
                    // i ends as the found index or -1.
                    bool hasVar = dataToModify.HasVar(v.key, out i) || dataToModify.HasVar(def.key, out i);

                    // A key held under another type counts as missing, but i still points at it.
                    // The SetVar below therefore replaces that entry with the definition's type
                    // and default instead of appending a duplicate key.
                    if (hasVar && dataToModify.GetVar(v.key).varType != v.varType)
                        hasVar = false;

                    if (forceGetAllVars || !hasVar)//either have to get it all, or doesnt have it yet
                    {
                        if (hasVar)
                        {
                            // Boxed values are compared with Equals, so an existing variable is
                            // rewritten only when the definition's default actually differs.
                            object myVal = v.GetVal();
                            object otherVal = dataToModify.GetVar(v.key).GetVal();
                            if (!Equals(myVal, otherVal))
                                dataToModify.SetVar(v, def.VarType, i);
                        }
                        else
                        {
                            dataToModify.SetVar(v, def.VarType, i);
                        }
                    }
                }
            }

        }
#nullable disable

        public void RestoreDataToAwakeState()
        {
            // Running Init first makes sure a snapshot exists even if Awake has not run yet.
            Init();
            usedProfile = null;
            // A clone is assigned so later writes cannot alter the snapshot, and the restore can
            // be repeated.
            m_data = dataOnAwake.GetClone();
        }

        public void UpdateData(AIDataObjectSO behaviorInGroup)
        {
            // Init runs before the swap so the snapshot records the component's own data, not the
            // profile's.
            Init();

            if (!behaviorInGroup)
                return;
            // Reapplying the same asset is skipped, so run-time changes made since the last swap
            // are kept.
            if (usedProfile == behaviorInGroup)
                return;
            usedProfile = behaviorInGroup;
            // Cloned so writes during play never modify the shared asset.
            m_data = behaviorInGroup.data.GetClone();
        }



        private void Init()
        {
            if (wasInit) return;
            wasInit = true;
            dataOnAwake = data.GetClone();
        }

        #endregion
    }
}
