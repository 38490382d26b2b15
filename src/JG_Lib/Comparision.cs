/*
 * Five comparison kinds, from Less through Eq, valued 0 to 4.
 */
using UnityEngine;

namespace JG_Lib
{
    public enum Comparision
    {
        Less,More,LessEq,MoreEq,Eq
    }
}
