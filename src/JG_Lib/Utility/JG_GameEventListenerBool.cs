/*
 * Component that turns a bool game event into inspector UnityEvents. On each call it invokes
 * onTrue or onFalse according to the value, then onCalled with the value itself, so a true raise
 * runs onTrue before onCalled. Its serialized priority places it among the event's listeners, with
 * higher values called earlier.
 */
using UnityEngine;
using UnityEngine.Events;
namespace JG_Lib.Utility
{
    public class JG_GameEventListenerBool : JG_AbsGameEventListener<bool>
    {
        [SerializeField] private JG_GameEventBool eventToListenTo;

        [SerializeField] private UnityEvent onTrue = new UnityEvent();
        [SerializeField] private UnityEvent onFalse = new UnityEvent();
        [SerializeField] private UnityBoolEvent onCalled = new UnityBoolEvent();

        [SerializeField] private int priority = 0;
        public override int Priority => priority;
        protected override JG_GameEvent<bool> getEventToListenTo => eventToListenTo;

        public override void CallListener(bool val)
        {
            if (val) onTrue?.Invoke();
            else onFalse?.Invoke();

            onCalled?.Invoke(val);
            //if we provide a value, we can invoke our action provided from unity editor
        }
    }
}
