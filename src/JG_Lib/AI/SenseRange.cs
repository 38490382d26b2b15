/*
 * Serializable pair of minimum and maximum SqrFloat ranges, with a lookup that returns the min,
 * the max or their midpoint by SenseRangeType.
 */
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.AI
{
    [System.Serializable]
    public class SenseRange
    {
        [SerializeField] private SqrFloat minRange;
        [SerializeField] private SqrFloat maxRange;

        public SqrFloat MinRange => minRange;
        public SqrFloat MaxRange => maxRange;
        /// <summary>
        /// return average between min and max ranges
        /// </summary>
        public SqrFloat averageRange => (SqrFloat)((minRange.F + maxRange.F) / 2);

        public SqrFloat GetRange(float percent)
        {
            return (SqrFloat)((minRange.F + maxRange.F) * percent);
        }

        /// <summary>
        /// Unknown enum values fall back to the average with a warning. The midpoint is taken on
        /// the F values, so 4 and 10 give 7.
        /// </summary>
        public float GetRange(SenseRangeType senseRangeType)
        {
            switch (senseRangeType)
            {
                case SenseRangeType.Min:
                    return (float)minRange;

                case SenseRangeType.Average:
                    return (float)averageRange;

                case SenseRangeType.Max:
                    return (float)maxRange;
            }
            Debug.LogWarning("Undefined range type, returning average");
            return (float)averageRange;
        }
    }
}
