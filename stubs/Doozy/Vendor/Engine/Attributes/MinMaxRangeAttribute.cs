/*
 * An attribute that only stores a minimum and a maximum float, readable through Min and Max.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Doozy.Engine.Attributes
{
    [SuppressMessage("ReSharper", "RedundantCaseLabel")]
    [SuppressMessage("ReSharper", "RedundantStringFormatCall")]
    public class MinMaxRangeAttribute : System.Attribute
    {
        public MinMaxRangeAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
        
        public float Min { get; private set; }
        public float Max { get; private set; }
    }
}
