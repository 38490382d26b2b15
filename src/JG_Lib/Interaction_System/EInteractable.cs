/*
 * Triggers an interaction when a named string event arrives, provided the inherited CanInteract
 * check allows it.
 */
using UnityEngine;
namespace JG_Lib.Interaction_System
{
    public class EInteractable : Interactable
    {
        [SerializeField] private string eventToListenTo = "";

        public void RecieveEvent(string e)
        {
            // Matches exactly, after trimming both strings, or ignoring case; for example " Open "
            // matches "Open" through the trim test.
            if(e == eventToListenTo || e.Trim() == eventToListenTo.Trim() || e.ToLower() == eventToListenTo.ToLower())
            {
                TryCallInteraction();
            }
        }

        private void TryCallInteraction()
        {
            if(!CanInteract())
            {
                return;
            }
            
            V_Interact(this);
        }
    }
}
