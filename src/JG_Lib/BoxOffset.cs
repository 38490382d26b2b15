/*
 * Enumerates four offset choices; a default-initialized BoxOffset is None.
 */
using UnityEngine;

namespace JG_Lib
{
    public enum BoxOffset
    {
        None,
        ToBot,
        ToMid,
        ToTop
    }
}
