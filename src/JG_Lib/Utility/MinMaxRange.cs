using System;
using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// A range chosen inside fixed limits: limitMin and limitMax bound what the inspector lets
    /// rMin and rMax take, and rMin to rMax is the chosen range that GetValue draws from.
    /// </summary>
    [Serializable]
    public class MinMaxRange
    {
        public float limitMin;
        public float limitMax;
        public float rMin;
        public float rMax;

        public MinMaxRange(float limitMin, float limitMax, float min, float max)
        {
            this.limitMin = limitMin;
            this.limitMax = limitMax;
            rMin = min;
            rMax = max;
        }

        /// <summary>
        /// A random value in [rMin, rMax]; an empty range such as (0, 0) gives rMin.
        /// </summary>
        public float GetValue()
        {
            return UnityEngine.Random.Range(rMin, rMax);
        }
    }
}
