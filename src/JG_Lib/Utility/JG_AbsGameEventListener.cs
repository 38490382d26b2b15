using UnityEngine;

namespace JG_Lib.Utility
{
    public abstract class JG_AbsGameEventListener<T> : MonoBehaviour, IGameEventListener<T>
    {
        protected abstract JG_GameEvent<T> getEventToListenTo { get; }
        /// <summary>
        /// Higher values are called earlier by the event.
        /// </summary>
        public abstract int Priority { get; }

        /// <summary>
        /// Subscribes while enabled and unsubscribes on disable; the event must be assigned before
        /// the component is enabled.
        /// </summary>
        protected virtual void OnEnable()
        {
            getEventToListenTo.Connect(this);
        }

        private void OnDisable()
        {
            getEventToListenTo.Disconnect(this);
        }

        //this is where the body of the current type is stored, allowing you to store even actions and so forth
        //we make this body extendable and overridable
        public abstract void CallListener(T t);
    }
}
