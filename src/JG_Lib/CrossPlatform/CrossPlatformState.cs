/*
 * Platform initialization status; the zero default is NotInitialized, which applies before any
 * result exists.
 */
using UnityEngine;

namespace JG_Lib.CrossPlatform
{
    public enum CrossPlatformState
    {
        NotInitialized,Initialzied,InitializationError
    }
}
