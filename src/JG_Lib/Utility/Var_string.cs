/*
 * ScriptableObject variable holding a string that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_string", menuName = "JG_Lib/Data Storage/SO_Variables/string" )]
  public class Var_string : Var_SO<string> {}
}
