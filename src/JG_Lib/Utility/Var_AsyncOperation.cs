/*
 * ScriptableObject variable that lets components share one AsyncOperation reference.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_AsyncOperation", menuName = "JG_Lib/Data Storage/SO_Variables/AsyncOperation" )]
  public class Var_AsyncOperation : Var_SO<AsyncOperation> {}
}
