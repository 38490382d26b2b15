/*
 * ScriptableObject variable holding a float that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_float", menuName = "JG_Lib/Data Storage/SO_Variables/float" )]
  public class Var_float : Var_SO<float> {}
}
