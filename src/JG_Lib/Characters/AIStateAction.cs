/*
 * One weighted option in an action collection, made of a key, a base weight, a chain of modifier
 * assets that adjust the weight using the owning GameObject, and the type name of the behavior to
 * build for it. Setup must hand over the owner before GetWeigth if any modifier depends on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace JG_Lib.Characters
{
    [System.Serializable]
    public class AIStateAction : IYFisher
    {
        GameObject owner;
        [SerializeField] protected string actionKey = "New Action";
        /// <summary>
        /// Base weight, compared against the weights of the other actions when a collection picks
        /// one.
        /// </summary>
        [SerializeField] int rndWeigth = 10; //weight of chosing this action
        [SerializeField] List<UnitStateActionModifier> modifiers = new List<UnitStateActionModifier>();
        [FormerlySerializedAs("behaviorType"),Tooltip("the name of the type of the behavior, used when we create behavior")] 
        public string behaviorTypeName = "";

        public virtual string GetActionKey => actionKey;
        public AIStateAction(string actionKey,int rndWeigth)
        {
            this.actionKey = actionKey;
            this.rndWeigth = rndWeigth;
        }

        public AIStateAction() { }

        public AIStateAction GetClone()
        {
            // MemberwiseClone is shallow: the clone shares the modifiers list with the original
            // and copies the owner reference.
            return MemberwiseClone() as AIStateAction;
        }
        public int GetWeigth()
        {
            // Modifiers run in list order and each one receives the previous result, so a doubling
            // modifier followed by a +5 one turns 10 into 25, while the reverse order gives 30.
            int weight = rndWeigth;
            foreach (var modifier in modifiers)
            {
                weight = modifier.GetModifiedWeigth(weight, owner);
            }
            return weight;
        }
        public static implicit operator string(AIStateAction action)
        {
            // A null action or an empty key converts to "", so callers can use the result as a
            // dictionary key without a null check.
            if (action == null ||string.IsNullOrEmpty(action.actionKey))
                return "";

            return action.actionKey;
        }
        public void Setup(GameObject owner)
        {
            this.owner = owner;
        }
    }
}
