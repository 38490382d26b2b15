/*
 * When its animator state is entered, this behaviour optionally pushes a configured door state to
 * a DoorSwitch on the animator's GameObject, so animation states can drive the switch's recorded
 * state.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace JG_Lib.Interaction_System
{
    public class DoorAnimState : StateMachineBehaviour
    {
        [SerializeField]
        bool updateState = false;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (updateState)
            {
                // The extra "&& d" also rejects a component Unity reports as destroyed, so
                // AssignState runs only on a live DoorSwitch.
                if (animator.GetComponent<DoorSwitch>() is DoorSwitch d && d)
                    d.AssignState(doorState);
                else
                    Debug.Log(animator + " : does not have a DoorSwitch, DoorAnimState behavior only works with this DoorSwitchComponent either add that component  or remove this behavior from the animator", animator);
            }
        }

        [SerializeField]
        DoorState doorState = DoorState.Closed;
    }
}
