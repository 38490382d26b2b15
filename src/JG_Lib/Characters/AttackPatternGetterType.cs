/*
 * Enumerates two getter orders, Shuffled (the zero default) and Ordered.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public enum AttackPatternGetterType
    {
        Shuffled,Ordered        
    }
}
