/*
 * Interpolation choices; Slerp is the zero default, and None comes last.
 */
using UnityEngine;

namespace JG_Lib
{
    public enum SmoothType
    {
        Slerp,Lerp,Hermite,MoveTowards,None
    }
}
