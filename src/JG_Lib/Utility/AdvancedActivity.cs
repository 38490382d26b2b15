/*
 * Three-state activity with None as the default, separate from explicit On and Off.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public enum AdvancedActivity
    {
        None,
        On,
        Off
    }
}
