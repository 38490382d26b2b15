/*
 * Serializable value holding a play point mode with second and millisecond fields. It has an
 * approximate equality check and a copy method.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility
{
    [System.Serializable]
    public class ComplexPlayPoint
    {
        public enum ComplexPlayPointMode { Percentage, Second, MillieSecond }

        public ComplexPlayPointMode playPointMode;
        public float second;
        public float millieSecond;

        public bool IsSame(ComplexPlayPoint b)
        {
            // The floats are compared with Mathf.Approximately, so tiny rounding differences still
            // count as the same point.
            return playPointMode == b.playPointMode &&
                Mathf.Approximately(second, b.second) &&
                Mathf.Approximately(millieSecond, b.millieSecond);
        }


        public ComplexPlayPoint GetClone()
        {
            // All fields are an enum and floats, so the memberwise copy is fully independent of
            // the source.
            return (ComplexPlayPoint)base.MemberwiseClone();
        }
    }
}
