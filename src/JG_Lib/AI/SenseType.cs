using UnityEngine;

namespace JG_Lib.AI
{
    /// <summary>
    /// states of sense
    /// </summary>
    public enum SenseType
    {
        /// <summary>
        /// Hearing is the default value, since it is listed first.
        /// </summary>
        Hearing,Sight
    }
}
