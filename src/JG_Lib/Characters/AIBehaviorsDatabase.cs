/*
 * Scans the assembly that defines a base type for public, concrete subclasses whose short names
 * pass the prefix and substring filters, keeps those names in typesNames, and later instantiates
 * behaviors by name. CollectStates and CollectInstances both clear and refill the same list, so
 * whichever ran last decides which names CreateBehaviorFromTypeName accepts. Creation first tries
 * Type.GetType and falls back to a filtered scan that matches short or full names.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
namespace JG_Lib.Characters
{
    [CreateAssetMenu(menuName = "JG_Lib/Characters/AIBehaviorsDatabase", fileName = "AIBehaviorsDatabase")]
    public class AIBehaviorsDatabase : ScriptableObject
    {
        [SerializeField] private List<string> startsWith = new List<string>();
        [SerializeField] private List<string> contains = new List<string>();
        [Header("Read Only")]
        public List<string> typesNames = new List<string>(); 

        public void CollectStates()
        {
            // Clearing first replaces the list instead of appending, so CollectInstances erases
            // these state names.
            typesNames.Clear();
            var typesEncountered = GetAllTypes(typeof(UnitState));
            foreach (var type in typesEncountered)
            {
                typesNames.Add(type.Name);
            }
        }

        public void CollectInstances()
        {
            typesNames.Clear();
            var typesEncountered = GetAllTypes(typeof(AIStateBehavior));
            foreach (var type in typesEncountered)
            {
                typesNames.Add(type.Name);
            }
        }

        public AIStateBehavior CreateBehaviorFromTypeName(string behaviorType)
        {
            if (string.IsNullOrEmpty(behaviorType))
            {
                return null;
            }

            
            // The name must already be in the collected list; after CollectStates it holds
            // UnitState names, so behavior names are rejected.
            if (typesNames.IndexOf(behaviorType) == -1)
            {
                return null;
            }
            // typesNames holds short names, and Type.GetType needs a namespace-qualified name, so
            // namespaced types come back null here and go through the scan below.
            var t = Type.GetType(behaviorType);

            if (t == null)
            {
                return FindTypesAndCreateBehavior(behaviorType) as AIStateBehavior;
            }

            // Activator needs a public parameterless constructor, and the as cast gives null when
            // the type is not an AIStateBehavior.
            return Activator.CreateInstance(t) as AIStateBehavior;
        }

        private object FindTypesAndCreateBehavior(string behaviorType)
        {
            if (string.IsNullOrEmpty(behaviorType))
            {
                return null;
            }
            var allTypes = GetAllTypes(typeof(AIStateBehavior));
            // A type matches by short or full name; if two namespaces share a short name, the
            // first in the assembly's export order wins.
            var t = allTypes.Find(t => t.Name == behaviorType || t.FullName == behaviorType);

            if (t == null)
            {
                return null;
            }
            return Activator.CreateInstance(t);
        }

        private List<Type> GetAllTypes(Type mainType)
        {
            List<Type> allTypes;
            // Only the public types of the base type's own assembly are searched; subclasses
            // defined in other assemblies are never found.
            allTypes = (mainType.Assembly.GetExportedTypes()).ToList();
            // With prefixes set, a name must start with one of them and, if substrings are set,
            // contain one; startsWith ["AI"] and contains ["Attack"] keep "AIAttackMelee" but drop
            // "MeleeAttack".
            if (startsWith.Count > 0)
            {
                allTypes = allTypes.FindAll(t => t.IsSubclassOf(mainType) && !t.IsAbstract && startsWith.Any(s => t.Name.StartsWith(s)) &&
               (contains.Count == 0 || contains.Any(oneOfContains => t.Name.Contains(oneOfContains))));
            }
            else
            {
                // With no prefixes only the substring filter applies, and an empty contains list
                // keeps every concrete subclass; IsSubclassOf leaves out the base type itself.
                allTypes = allTypes.FindAll(t => t.IsSubclassOf(mainType) && !t.IsAbstract &&
               (contains.Count == 0 || contains.Any(oneOfContains => t.Name.Contains(oneOfContains))));
            }
            return allTypes;
        }
    }
}
