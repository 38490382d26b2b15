/*
 * Shared string constants used as unit-state keys; two hold per-unit attack state and two carry a
 * Group_ prefix.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public static class UnitStateDataVars 
    {
        public const string remainingAttacksCountKEY = "remainingAttacksCount";
        public const string hasEnteredAttackStateKEY = "hasEnteredAttackState";

        public const string Group_MaxAttacksCount = "Group_MaxAttacksCount";
        public const string Group_PreventGoingBackAfterAttackKEY = "Group_PreventGoingBackAfterAttackKEY";
    }
}
