/*
 * ScriptableObject variable holding a LayerMask that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_LayerMask", menuName = "JG_Lib/Data Storage/SO_Variables/LayerMask" )]
  public class Var_LayerMask : Var_SO<LayerMask> {}
}
