/*
 * String field that reads and writes either an inline value or a shared Var_string asset.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility {
  [Serializable]
  public class Ref_string : Ref_Abstract<string> {
    [SerializeField] Var_string var_String;
    protected sealed override Var_SO<string> variable { get => var_String; }
  }
}
