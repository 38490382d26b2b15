/*
 * Bool field that reads and writes either an inline value or a Var_bool asset.
 */
using System;
using UnityEngine;

namespace JG_Lib.Utility {
  [Serializable]
  public class Ref_bool : Ref_Abstract<bool> {
    [SerializeField] Var_bool var_Bool;
    protected sealed override Var_SO<bool> variable { get => var_Bool; }
  }
}
