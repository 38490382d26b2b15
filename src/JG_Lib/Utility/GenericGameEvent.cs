/*
 * ScriptableObject event that calls a serialized list of typed listeners with a parameter. Connect
 * ignores duplicates, and sampleParameter gives the editor a value to raise the event with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public abstract class GenericGameEvent<ParameterType> : ScriptableObject
    {
        [Tooltip("Used For When Raised Is Clicked From Editor, to test the event")]
        [SerializeField] private ParameterType sampleParameter;
        public ParameterType SampleParameter => sampleParameter;

        [SerializeField] List<JG_AbsGameEventListener<ParameterType>> listeners = new List<JG_AbsGameEventListener<ParameterType>>();

        public void Raise(ParameterType parameter)
        {
            // Runs from the end of the list, so a listener that disconnects itself during its
            // callback does not shift the entries still waiting to be called.
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                listeners[i].CallListener(parameter);
            }
        }

        public void Connect(JG_AbsGameEventListener<ParameterType> listener)
        {
            if (listeners.Contains(listener))
            {
                return;
            }

            listeners.Add(listener);
        }

        public void DisConnect(JG_AbsGameEventListener<ParameterType> listener)
        {
            if (!listeners.Contains(listener)) return;
            listeners.Remove(listener);
        }
    }

}
