/*
 * Attack progress values; the zero default is notStartedYet, and failed is separate from finished.
 */
using UnityEngine;
using JG_Lib.Characters;

namespace JG_Lib.Characters
{
    public enum AttackState
    {
        notStartedYet, finished, started, failed
    }
}
