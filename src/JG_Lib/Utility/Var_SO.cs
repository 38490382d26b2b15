/*
 * Generic ScriptableObject that stores one serialized value for components to share. Assigning
 * Value does not raise onValueUpdated. RequestValueUpdateEvent fires it, passing the current value
 * as both arguments.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace JG_Lib.Utility {
  public abstract class Var_SO : ScriptableObject {
  }
  
  public abstract class Var_SO<T> : ScriptableObject {
    [SerializeField, FormerlySerializedAs("Value")] protected T m_Value;
    public event Action<T,T> onValueUpdated;

    public void RequestValueUpdateEvent() {
      onValueUpdated?.Invoke( m_Value, m_Value );
    }
    public virtual T Value { get => m_Value; set => m_Value = value; }
  }
}
