/*
 * ScriptableObject variable holding a GameObject that several components can share.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_GameObject", menuName = "JG_Lib/Data Storage/SO_Variables/GameObject" )]
  public class Var_GameObject : Var_SO<GameObject> {}
}
