/*
 * ScriptableObject variable holding a Vector3 that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_Vector3", menuName = "JG_Lib/Data Storage/SO_Variables/Vector3" )]
  public class Var_Vector3 : Var_SO<Vector3> {}
}
