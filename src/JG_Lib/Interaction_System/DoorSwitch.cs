using System.Collections;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// Opens and closes a door through the bool parameter of the Animator on its object. The door's
    /// state is what the Animator's states report through DoorAnimState, so a command ends when
    /// the animation has reached the opened or closed state.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class DoorSwitch : MonoBehaviour
    {
        [SerializeField] string isOpenedParameter = "IsOpened";
        [Header("Read Only")]
        [SerializeField] DoorState currState = DoorState.Closed;

        public void AssignState(DoorState state)
        {
            currState = state;
        }

        public IEnumerator CommandDoor(DoorCommand command)
        {
            DoorState target;
            if (command == DoorCommand.Open)
                target = DoorState.Opened;
            else if (command == DoorCommand.Close)
                target = DoorState.Closed;
            else
                target = currState == DoorState.Opened ? DoorState.Closed : DoorState.Opened;

            GetComponent<Animator>().SetBool(isOpenedParameter, target == DoorState.Opened);
            while (currState != target)
                yield return null;
        }
    }
}
