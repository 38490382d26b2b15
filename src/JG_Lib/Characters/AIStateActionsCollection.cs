/*
 * Holds a list of actions and a rule for picking one of them by their current weights. GetClone
 * gives each user its own action copies while sharing the database, and Setup passes the owning
 * GameObject to every action so their modifiers can read it. CreateFSM hands this collection and
 * its database to an AIStateBehaviorFSM, which calls GetAction whenever it needs a new behavior.
 * ExtractCollectionsFromMono uses reflection to find collections held in a component's public
 * fields.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;
using System.Reflection;
using System;
using System.Linq;
namespace JG_Lib.Characters
{
    [System.Serializable]
    public class AIStateActionsCollection
    {
        /// <summary>
        /// Needed by CreateFSM to turn behavior type names into instances.
        /// </summary>
        public AIBehaviorsDatabase db;
        public enum SelectionMethod { Highest, Lowest, Average, RND, Median }
        public List<AIStateAction> actions = new List<AIStateAction>();
        public SelectionMethod selectionMethod = SelectionMethod.RND;


        public AIStateActionsCollection()
        {

        }

        public AIStateActionsCollection(params string[] actions)
        {
            // With no names the loop never runs, so the 100 / Length division is never reached
            // with zero.
            foreach (var item in actions)
            {
                this.actions.Add(new AIStateAction(item, 100 / actions.Length));
            }
        }

        public AIStateActionsCollection GetClone()
        {
            var col = new AIStateActionsCollection();
            for (int i = 0; i < actions.Count; i++)
            {
                // Each action is cloned shallowly, so clones share their modifier lists with the
                // source actions.
                var a = actions[i].GetClone();
                col.actions.Add(a);
            }
            col.db = db;
            return col;
        }

        public AIStateAction GetAction()
        {
            AIStateAction action = null;
            switch (selectionMethod)
            {
                case SelectionMethod.Highest:
                    // OrderBy is stable, so on tied weights the earliest action in the list wins;
                    // an empty list yields null.
                    action = actions.OrderByDescending(a => a.GetWeigth()).FirstOrDefault();
                    break;
                case SelectionMethod.Lowest:
                    action = actions.OrderBy(a => a.GetWeigth()).FirstOrDefault();
                    break;
                case SelectionMethod.Average:
                    float totalWeight = 0;
                    foreach (var a in actions)
                    {
                        totalWeight += a.GetWeigth();
                    }
                    // Picks the action whose weight is closest to the mean: weights 10, 20 and 60
                    // give a mean of 30, so the action weighted 20 (distance 10) is chosen.
                    float averageWeight = (actions.Count > 0) ? totalWeight / actions.Count : 0;
                    action = actions.OrderBy(a => Math.Abs(a.GetWeigth() - averageWeight)).FirstOrDefault();
                    break;
                case SelectionMethod.Median:
                    // Takes index Count / 2 of the sorted list, the upper middle for even counts:
                    // weights 5, 10, 20 and 40 give 20. An empty list throws here, while the other
                    // orderings return null.
                    action = actions.OrderBy(a => a.GetWeigth()).ToList()[actions.Count / 2];
                    break;
                case SelectionMethod.RND:
                    // The helper's result is used as an index into actions.
                    var index = actions.GetRndElement();
                    action = actions[index];
                    break;
                default:
                    // Only reached by an integer cast outside the enum; the method then returns
                    // null.
                    Debug.LogWarning("Undefined State Please Investigate " + selectionMethod.ToString());
                    break;
            }


            return action;
        }

        public AIStateBehaviorFSM CreateFSM(UnitState state)
        {
            if (!db)
            {
                Debug.LogWarning("Cant Create FSM Without a data base of actions being plugged in");
                return null;
            }
            return new AIStateBehaviorFSM(state, this, db);
        }

        public static List<AIStateActionsCollection> ExtractCollectionsFromMono(MonoBehaviour inst)
        {
            // Unity's bool conversion also treats a destroyed component as missing.
            if (!inst)
            {
                return new List<AIStateActionsCollection>();
            }

            List<AIStateActionsCollection> outList = new List<AIStateActionsCollection>();
            // Only public instance fields are read, so private [SerializeField] fields and
            // properties are skipped.
            BindingFlags bindingFlags = BindingFlags.Public |
                            BindingFlags.Instance;

            var fields = inst.GetType().GetFields(bindingFlags);
            foreach (var field in fields)
            {
                Type t = field.FieldType;
                // IsAssignableFrom also accepts fields declared as a subclass; fields holding null
                // are left out.
                if (typeof(AIStateActionsCollection).IsAssignableFrom(t))
                {
                    var o = field.GetValue(inst) as AIStateActionsCollection;
                    if(o != null)
                        outList.Add(o);
                }
            }

            return outList;
        }

        public void Setup(GameObject owner)
        {
            foreach (var action in actions)
            {
                action.Setup(owner);
            }
        }
    }

}
