using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// the type of character/action - used as a switch to identify the caller
    /// </summary>
    public enum CharaType
    {
        /// <summary>
        /// Callers switch on this value to identify the kind of caller.
        /// </summary>
        Player, Ai, projectile, weepon, other
    }
}
