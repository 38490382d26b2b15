/*
 * Float field that reads and writes either an inline value or a Var_float asset.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility {
  [Serializable]
  public class Ref_float : Ref_Abstract<float> {
    [SerializeField] Var_float var_Float;
    protected sealed override Var_SO<float> variable { get => var_Float; }
  }
}
