/*
 * Int field that reads and writes either an inline value or a Var_int asset.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility {
  [Serializable]
  public class Ref_int : Ref_Abstract<int> {
    [SerializeField] Var_int var_Int;
    protected sealed override Var_SO<int> variable { get => var_Int; }
  }
}
