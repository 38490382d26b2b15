using UnityEngine;

namespace JG_Lib.Utility
{


    public class JG_GameEventListenerGO : JG_AbsGameEventListener<GameObject>
    {
        [SerializeField] private JG_GameEventGO eventToListenTo;

        [SerializeField] private UnityGameObjectEvent onCalled = new UnityGameObjectEvent();

        [SerializeField] private int priority = 0;
        public override int Priority => priority;
        protected override JG_GameEvent<GameObject> getEventToListenTo => eventToListenTo;

        public override void CallListener(GameObject val)
        {

            // Forwards the object unchanged, including null, to the inspector-wired handlers;
            // priority defaults to 0.
            onCalled?.Invoke(val);
            //if we provide a value, we can invoke our action provided from unity editor
        }
    }

}
