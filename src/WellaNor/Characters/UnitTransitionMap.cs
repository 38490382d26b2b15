/*
 * Records transitions that redirect a requested unit state to another one. Each entry is owned by
 * a MonoBehaviour and allows a limited or unlimited number of uses. Callers add entries with
 * AddTransition, drop all of an owner's entries with RemoveTransition, and ask TryUseTransition
 * for the state to use instead. That call first purges exhausted entries and entries whose owner
 * is gone, then takes the earliest matching entry and spends one of its uses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    [System.Serializable]
    public class UnitTransitionMap
    {
        [System.Serializable]
        public class UnitTransitionElement
        {
            public MonoBehaviour overridingSource;
            public string oriNewState = "";
            public string newState = "";
            [Tooltip("Assign To -1 for infinite uses")]
            [SerializeField] int maxUsesCount = 1;
            [Header("Read Only")]
            [SerializeField] int remainingUsesCount = -1;

            public UnitTransitionElement() { }
            /// <summary>
            /// This overload stores type full names, while the string overload stores names as
            /// given, and lookups compare the strings exactly.
            /// </summary>
            public UnitTransitionElement(System.Type oriNewState,System.Type newState, MonoBehaviour overridingSource,int maxUsesCount)
            {
                this.oriNewState = oriNewState.FullName;
                this.newState = newState.FullName;
                this.overridingSource = overridingSource;
                this.maxUsesCount = maxUsesCount;
                this.remainingUsesCount = maxUsesCount;
            }
            public UnitTransitionElement(string oriNewState, string newState, MonoBehaviour overridingSource, int maxUsesCount)
            {
                this.oriNewState = oriNewState;
                this.newState = newState;
                this.overridingSource = overridingSource;
                this.maxUsesCount = maxUsesCount;
                this.remainingUsesCount = maxUsesCount;
            }
            public void OnUsedTransitionElement()
            {
                // A value of -1 means unlimited, so the counter is left alone. Otherwise
                // maxUsesCount 2 gives remaining 2, then 1, then 0, after which IsValid returns
                // false.
                if (maxUsesCount == -1) return;
                remainingUsesCount--;
            }
            bool HasRemainingUses() => maxUsesCount == -1 || remainingUsesCount > 0;
            public bool IsValid()
            {
                return HasRemainingUses() == true && string.IsNullOrEmpty(oriNewState) == false && string.IsNullOrEmpty(newState) == false && overridingSource != null;
            }

            /// <summary>
            /// remainingUsesCount is not compared, so a partly used entry still matches a fresh one
            /// with the same settings and blocks it from being added again.
            /// </summary>
            public bool AreElementsEqual(UnitTransitionElement ele)
            {
                return ele.maxUsesCount == this.maxUsesCount && ele.overridingSource == this.overridingSource && this.oriNewState == ele.oriNewState && this.newState == ele.newState;
            }
        }
        
        public List<UnitTransitionElement> elements = new List<UnitTransitionElement>();

        // Adding
        public void AddTransition(UnitState oriNewState, UnitState newState, MonoBehaviour overridingSource, int maxUses  = -1)
        {
            AddTransition(oriNewState.GetStateName(), newState.GetStateName(), overridingSource, maxUses);
        }

        // Adding
        public void AddTransition(string oriNewState, string newState, MonoBehaviour overridingSource , int maxUses = -1)
        {
            // Uses Unity's object-to-bool conversion, so a null or destroyed source is rejected.
            if (overridingSource == false) return;
            UnitTransitionElement newElement = new UnitTransitionElement(oriNewState, newState, overridingSource,maxUses);
            int index = elements.FindIndex(e => e.AreElementsEqual(newElement) );
            if (index != -1) return;
            // Runs after the duplicate check; an entry with maxUses 0 fails here because it starts
            // with no remaining uses.
            if (newElement.IsValid() == false) return;
            elements.Add(newElement);
            
        }

        // Removing
        public void RemoveTransition(MonoBehaviour source)
        {
            var dirtyElements = elements.FindAll(e => e.overridingSource == source).ToList();
            if (dirtyElements.Count == 0) return;
            elements.RemoveAll(e => dirtyElements.Contains(e) ) ;
        }

        public bool TryUseTransition(string oriNewState, out string remappedState)
        {
            remappedState = "";
            // The != null test on overridingSource uses Unity's equality, so entries whose source
            // was destroyed are purged along with used-up ones.
            elements.RemoveAll(e => e == null || e.IsValid() == false);
            // When several entries share oriNewState, the earliest added one wins until its uses
            // run out.
            var index = elements.FindIndex(e => e.oriNewState == oriNewState);
            if (index == -1) return false;
            remappedState = elements[index].newState;
            elements[index].OnUsedTransitionElement();
            return true;
        }

    }
}
