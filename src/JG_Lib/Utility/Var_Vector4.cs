/*
 * ScriptableObject variable holding a Vector4 that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_Vector4", menuName = "JG_Lib/Data Storage/SO_Variables/Vector4" )]
  public class Var_Vector4 : Var_SO<Vector4> {}
}
