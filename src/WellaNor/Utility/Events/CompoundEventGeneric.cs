using System;
using UnityEngine.Events;

namespace WellaNor.Utility.Events
{
    /// <summary>
    /// CompoundEvent with a value: code subscribers, then the inspector-wired UnityEvent that each
    /// subclass serializes under its own type and hands on through u_varEvent.
    /// </summary>
    [Serializable]
    public abstract class CompoundEvent<T>
    {
        public event Action<T> codeEvent;

        protected abstract UnityEvent<T> u_varEvent();

        /// <summary>
        /// Code subscribers run before the inspector-wired UnityEvent listeners.
        /// </summary>
        public void CallEvent(T value)
        {
            codeEvent?.Invoke(value);
            u_varEvent().Invoke(value);
        }

        public void Connect(Action<T> action) => codeEvent += action;
        public void DisConnect(Action<T> action) => codeEvent -= action;
    }
}
