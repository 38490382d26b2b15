using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// A door's trigger: it opens the door when one whom the door interacts with (the player, the
    /// AIs or both, told apart by tag) enters, and closes it when the last of them has left.
    /// </summary>
    public class DoorInteractable : MonoBehaviour
    {
        [SerializeField] DoorSwitch door;
        [SerializeField] DoorInteractWith interactsWith = DoorInteractWith.Player;
        [SerializeField] string playerTag = "Player";
        [SerializeField] string aiTag = "Enemy";

        readonly List<Collider> inside = new List<Collider>();

        public void UpdateInteractsWith(DoorInteractWith interactWith)
        {
            interactsWith = interactWith;
        }

        bool InteractsWith(Collider other)
        {
            bool player = other.CompareTag(playerTag);
            bool ai = other.CompareTag(aiTag);
            switch (interactsWith)
            {
                case DoorInteractWith.Player: return player;
                case DoorInteractWith.Ais: return ai;
                default: return player || ai;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            if (!InteractsWith(other) || inside.Contains(other))
                return;
            inside.Add(other);
            if (inside.Count == 1)
                StartCoroutine(door.CommandDoor(DoorCommand.Open));
        }

        void OnTriggerExit(Collider other)
        {
            if (!inside.Remove(other))
                return;
            if (inside.Count == 0)
                StartCoroutine(door.CommandDoor(DoorCommand.Close));
        }
    }
}
