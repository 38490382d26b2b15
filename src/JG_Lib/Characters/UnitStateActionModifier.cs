/*
 * ScriptableObject base for the modifiers an AIStateAction chains over its weight.
 * GetModifiedWeigth returns the weight unchanged in ForceRun mode and otherwise passes it to the
 * subclass hook.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public abstract class UnitStateActionModifier : ScriptableObject
    {
        public enum ModifierMode { ForceRun, Weigth, Both }

        public ModifierMode modifierMode = ModifierMode.Both;

        protected abstract int I_GetModifiedWeigth(int initialWeigth, GameObject owner);
        protected abstract bool I_IsForcedToRun(GameObject owner);

        public int GetModifiedWeigth(int initialWeigth, GameObject owner)
        {
            // ForceRun leaves the weight as it is, while Weigth and Both let the subclass adjust
            // it.
            if (modifierMode == ModifierMode.ForceRun)
            {
                return initialWeigth;
            }
            return I_GetModifiedWeigth(initialWeigth, owner);
        }
    }
}
