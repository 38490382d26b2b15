/*
 * Component that forwards a parameterless JG_GameEvent to a UnityEvent set in the inspector. Its
 * inspector-set priority decides its place among the event's listeners, with higher values called
 * earlier.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    public class JG_GameEventListener : JG_AbsGameEventListener<_EmptyStruct>
    {
        [SerializeField] private JG_GameEvent eventToListenTo;
        [SerializeField] private UnityEvent responseEvent;
        public int priority;
        public override int Priority => priority;
        protected override JG_GameEvent<_EmptyStruct> getEventToListenTo => eventToListenTo;

        public override void CallListener(_EmptyStruct t)
        {
            responseEvent.Invoke();
        }
    }
}
