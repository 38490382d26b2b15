using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// Something that can be interacted with: Interact runs the interaction on the caller's
    /// coroutines and ends when the interaction does.
    /// </summary>
    public abstract class Interactivity : MonoBehaviour
    {
        public abstract IEnumerator Interact(MonoBehaviour caller);
    }
}
