using UnityEngine;

namespace JG_Lib.AI
{
    /// <summary>
    /// this is a variation of senses takes range of sight/hearing max distance
    /// </summary>
    public enum SenseRangeType
    {
        /// <summary>
        /// Picks the minimum, maximum or average of the sight and hearing ranges.
        /// </summary>
        Min,Max,Average
    }
}
