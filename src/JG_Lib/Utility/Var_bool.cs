/*
 * ScriptableObject variable holding a bool that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_bool", menuName = "JG_Lib/Data Storage/SO_Variables/bool" )]
  public class Var_bool : Var_SO<bool> {}
}
