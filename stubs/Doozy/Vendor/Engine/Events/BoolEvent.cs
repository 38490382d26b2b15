using UnityEngine.Events;

// ReSharper disable once CheckNamespace
namespace Doozy.Engine.Events
{
    /// <summary>
    /// Unity Event with 1 bool parameter that can be called from the inspector
    /// </summary>
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }
}
