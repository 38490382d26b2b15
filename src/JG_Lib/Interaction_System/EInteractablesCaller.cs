/*
 * Broadcasts a string event to every active EInteractable in the loaded scenes, and each one
 * decides for itself whether to react.
 */
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class EInteractablesCaller : MonoBehaviour
    {
        public void SpreadEvent(string e)
        {
            EInteractable[] interactables = FindObjectsOfType<EInteractable>();
            foreach (var interactable in interactables)
            {
                interactable.RecieveEvent(e);
            }
        }
    }
}
