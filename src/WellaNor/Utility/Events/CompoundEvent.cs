/*
 * Combines a C# event with a serialized UnityEvent, so code subscribers and listeners wired in the
 * Inspector fire from one CallEvent call. The + and - operators add or remove code handlers. The
 * float and int subclasses supply their own serialized typed UnityEvents by overriding u_varEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using JG_Lib.Utility;
namespace WellaNor.Utility.Events
{
    [Serializable]
    public class CompoundEvent
    {
        #region Variables

        public event Action codeEvent;
        [SerializeField] private UnityEvent u_Event = new UnityEvent();

        #endregion Variables

        public void CallEvent()
        {
            // Code handlers run before the Inspector listeners; if a code handler throws, u_Event
            // is not invoked.
            codeEvent?.Invoke();
            u_Event.Invoke();
        }

        #region Connections

        public void Connect(Action action) => codeEvent += action;
        public void DisConnect(Action action) => codeEvent -= action;

        #endregion Connections

        #region Operators

        /// <summary>
        /// Mutates and returns the same instance, so "e += handler" keeps e pointing at the
        /// serialized object rather than at a new one.
        /// </summary>
        public static CompoundEvent operator +(CompoundEvent self, Action action)
        {
            self.Connect(action);
            return self;
        }

        public static CompoundEvent operator -(CompoundEvent self, Action action)
        {
            self.DisConnect(action);
            return self;
        }

        #endregion Operators
    }

    [Serializable]
    public class CompoundFloatEvent : CompoundEvent<float>
    {
        [SerializeField] private UnityFloatEvent u_FloatEvent;
        protected override UnityEvent<float> u_varEvent() => u_FloatEvent;
    }

    [Serializable]
    public class CompoundIntEvent : CompoundEvent<int>
    {
        [SerializeField] private UnityIntEvent u_IntEvent;
        protected override UnityEvent<int> u_varEvent() => u_IntEvent;
    }
}
