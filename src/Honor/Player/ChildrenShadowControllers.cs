using UnityEngine;

namespace Honor.Player
{
    /// <summary>
    /// A script intended to be used when we have an object with a bunch of children that also need Shadow Controllers & SpriteRenderers, and we want one
    /// component to control them all, with states, while keeping the actual objects 
    /// </summary>
    [ExecuteAlways]
    public class ChildrenShadowControllers : MonoBehaviour
    {
    }
}
