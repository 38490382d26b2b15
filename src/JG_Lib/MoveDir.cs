/*
 * Axis choice for movement: X only, Z only, or Both.
 */
using UnityEngine;

namespace JG_Lib
{
    public enum MoveDir
    {
        X, Z, Both
    }
}
