/*
 * Keeps a unit's state components in line with a set of name prefixes. It finds each concrete
 * UnitState subclass whose name starts with a configured prefix, adds any that are missing from a
 * "States" child transform, and reports state components on that child that no prefix selects.
 * Each method resolves the child through GetStatesObj, which caches it in a serialized field and
 * creates it when absent, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JG_Lib;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    public class UnitStatesAdder : MonoBehaviour
    {
        [SerializeField] bool removeOnStart;
        [SerializeField] Transform statesObj;
        [SerializeField] List<string> statesPrefixes = new List<string>();

        #region MONO

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, so the States
        /// child is found or created up front.
        /// </summary>
        private void Reset()
        {
            GetStatesObj();
        }
        private void Start()
        {
            // When removeOnStart is set, only this component is destroyed at runtime, so the state
            // components it added stay on the States child.
            if (removeOnStart == false) return;
            Destroy(this);
        }

        #endregion

        #region STATES

        public System.Collections.Generic.List<System.Type> GetExtraStates()
        {
            Transform stateParent = GetStatesObj();
            var correctTypes = GetCorrectTypesOfStates();
            // GetComponents also returns subclasses, and each one is compared by exact FullName,
            // so a state whose concrete type is not in the prefix list counts as extra even if its
            // base type is.
            var actualTypes = stateParent.GetComponents<UnitState>().ToList();
            System.Collections.Generic.List<System.Type> extraTypes = new System.Collections.Generic.List<System.Type>();
            foreach ( var state in actualTypes )
            {
                // Is not existing in unit expected states types
                if (correctTypes.Any(ct => ct.FullName == state.GetType().FullName) == false)
                {
                    // Add as being extra typed
                    extraTypes.Add(state.GetType());
                }
            }
            return extraTypes;
        }

        public System.Collections.Generic.List<System.Type> AddTypesOfPrefixes()
        {
            // Get Types
            var typesOfStates = GetCorrectTypesOfStates();

            // Update types
            Transform stateParent = GetStatesObj();
            System.Collections.Generic.List<System.Type> addedTypes = new System.Collections.Generic.List<System.Type>();
            foreach (Type type in typesOfStates)
            {
                // Skipping types already present stops repeated calls from adding duplicates, and
                // the returned list holds only the newly added types.
                if (stateParent.GetComponent(type) != null) continue;
                stateParent.gameObject.AddComponent(type);
                addedTypes.Add(type);
            }
            return addedTypes;
        }

        public System.Collections.Generic.List<System.Type> GetCorrectTypesOfStates()
        {
            Type mainType = typeof(UnitState);
            // Only public types from the assembly that defines UnitState are searched, so
            // subclasses declared in other assemblies are never returned.
            var typesOfStates = mainType.Assembly.GetExportedTypes().ToList();
            if (statesPrefixes.Count > 0)
            {
                typesOfStates = typesOfStates.FindAll(t => t.IsSubclassOf(mainType) &&
                                                  t.IsAbstract == false &&
                                                  statesPrefixes.Any(prefix => t.Name.StartsWith(prefix)));
            }
            else
            {
                // With no prefixes nothing is selected, so AddTypesOfPrefixes adds nothing and
                // GetExtraStates reports every state.
                typesOfStates = new List<Type>();
            }
            return typesOfStates;
        }

        public Transform GetStatesObj()
        {
            if (statesObj) return statesObj;
            GameObject statesObject = gameObject.GetChildWithName("States", false);
            if (statesObject)
            {
                statesObj = statesObject.transform;
            }
            else
            {
                statesObj = new GameObject("States").transform;
                statesObj.SetParent(transform);
                statesObj.transform.localPosition = Vector3.zero;
            }
            return statesObj;
        }

        #endregion
    }
}
