/*
 * Door enums: commands (Open, Close, Switch), two states, and which actors may interact.
 */
using UnityEngine;


namespace JG_Lib.Interaction_System
{
    public enum DoorCommand
    {
        Open,Close,Switch
    }

    public enum DoorState
    {
        Opened,
        Closed
    }

    public enum DoorInteractWith
    {
        Player,Ais,Both
    }
}
