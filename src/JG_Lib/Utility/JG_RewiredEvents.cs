/*
 * Passes controller connection changes and input-source updates on to UnityEvents that are wired
 * in the Inspector, with one private handler per event forwarding its argument unchanged.
 * ControllerStatusUnityEvent is a serializable subclass so the one-argument event can be
 * serialized and edited in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace JG_Lib.Utility
{
    [Serializable]
    public class ControllerStatusUnityEvent : UnityEvent<ControllerStatusChangedEventArgs>
    {
    }

    /// <summary>
    /// Has no fields, so listeners receive only an instance with no data.
    /// </summary>
    [Serializable]
    public class ControllerStatusChangedEventArgs
    { 

    }

    /// <summary>
    /// js an all in one script to provide sth as rewied events
    /// + controller specific changes
    /// </summary>
    public class JG_RewiredEvents : MonoBehaviour
    {
        public UnityEvent onInputSourceUpdated = new UnityEvent();

        public ControllerStatusUnityEvent u_onConnected = new ControllerStatusUnityEvent();
        public ControllerStatusUnityEvent u_onPreDisconnected = new ControllerStatusUnityEvent();
        public ControllerStatusUnityEvent u_onDisconnected = new ControllerStatusUnityEvent();

        /// <summary>
        /// Awake and OnDestroy are empty, so subclasses that override them have no base behaviour
        /// to call.
        /// </summary>
        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        void OnInputSourceUpdate()
        {
            onInputSourceUpdated?.Invoke();
        }

        void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            u_onConnected?.Invoke(args);
        }

        void OnControllerPreDisconnected(ControllerStatusChangedEventArgs args)
        {
            u_onPreDisconnected?.Invoke(args);
        }

        void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            u_onDisconnected?.Invoke(args);
        }
    }
}
