/*
 * Serializable field that holds either an inline value or a reference to a shared Var_SO asset.
 * The useVariable flag chooses which one GetValue reads and SetValue writes. Subclasses only
 * supply the asset field.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility {

  [Serializable]
  public abstract class Ref_Abstract<T> {
    [SerializeField] protected T referenceValue;
    protected abstract Var_SO<T> variable { get; }
    [SerializeField] bool useVariable;
    public T    GetValue()  => useVariable?variable.Value:referenceValue;
    public void SetValue(T val) {
      if ( useVariable ) variable.Value = val;
      else referenceValue = val;
        
    }
  }

  [Serializable]
  public class Ref_LayerMask : Ref_Abstract<LayerMask> {
    [SerializeField] Var_LayerMask var_LayerMask;
    protected sealed override Var_SO<LayerMask> variable { get => var_LayerMask; }
  }
}
