/*
 * ScriptableObject variable holding an int that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_int", menuName = "JG_Lib/Data Storage/SO_Variables/int" )]
  public class Var_int : Var_SO<int> {}
}
