/*
 * Sets which kind of actor each listed DoorInteractable accepts, with Ais as the default, and
 * finishes in the same frame it starts.
 */
using System.Collections;

using UnityEngine;

namespace JG_Lib.Interaction_System {

    public class R_CommandDoorInteractable : Reaction
    {
        [Header("Door Interactable")]
        [SerializeField] private DoorInteractable[] doorInteractables = null;
        [SerializeField] private DoorInteractWith commandable = DoorInteractWith.Ais;


        protected  override IEnumerator Activate()
        {
            // Every listed interactable receives the same commandable value, in array order.
            foreach (DoorInteractable doorInteractable in doorInteractables) {
                doorInteractable.UpdateInteractsWith(commandable);
            }
            isDone = true;
            yield break;
        }
        protected  override void  SpecialInit() { }
    }
}
