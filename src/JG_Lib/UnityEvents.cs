/*
 * Non-generic, serializable UnityEvent subclasses for Collider, float and string arguments, so
 * such events can be serialized fields.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib
{
    [System.Serializable]
    public class ColliderUnityEvent : UnityEvent<Collider>
    {
    }

    [System.Serializable]
    public class FloatUnityEvent : UnityEvent<float>
    {
        
    }
    [System.Serializable]
    public class StringUnityEvent : UnityEvent<string>
    {
        
    }
}
