/*
 * Component that forwards an int game event's value to an inspector UnityEvent. Its priority is
 * fixed at 1, so listeners with a higher priority run before it and those with a lower one after.
 */
namespace JG_Lib.Utility
{
    using UnityEngine;

    public class JG_GameEventListenerInt : JG_AbsGameEventListener<int>
    {

        [SerializeField] private JG_GameEventInt gameEvent;
        [SerializeField] private UnityIntEvent u_Event = new UnityIntEvent();

        public override int Priority => 1;
        protected override JG_GameEvent<int> getEventToListenTo => gameEvent;

        public override void CallListener(int t)
        {
            u_Event?.Invoke(t);
        }
    }

}
