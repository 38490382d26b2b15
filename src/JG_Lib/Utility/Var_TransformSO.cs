/*
 * Shared Transform variable. ValueGO returns the stored transform's GameObject, or null when it is
 * unset or destroyed. A list asset of unique transforms is also defined.
 */
using UnityEngine;

namespace JG_Lib.Utility {

  [CreateAssetMenu( fileName = "Var_Transform", menuName = "JG_Lib/Data Storage/SO_Variables/Transform" )]
  public class Var_Transform : Var_SO<Transform> {
    public GameObject ValueGO() {
      if ( Value ) return Value.gameObject;
      return null;
    }
  }

  [CreateAssetMenu( fileName = "Var_ListTransforms", menuName = "JG_Lib/Data Storage/SO_Variables/Transforms List" )]
  public class Var_ListTransforms : Var_ListAbs<Transform> {}
}
