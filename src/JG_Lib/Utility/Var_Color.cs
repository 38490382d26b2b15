/*
 * ScriptableObject variable holding a Color that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_Color", menuName = "JG_Lib/Data Storage/SO_Variables/Color" )]
  public class Var_Color : Var_SO<Color> {}
}
