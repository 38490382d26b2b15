using UnityEngine;
using UnityEngine.Events;

// ReSharper disable once CheckNamespace
namespace Doozy.Engine.Events
{
    /// <summary>
    /// Unity Event with 1 GameObject parameter that can be called from the inspector
    /// </summary>
    [System.Serializable]
    public class GameObjectEvent : UnityEvent<GameObject> { }
}
