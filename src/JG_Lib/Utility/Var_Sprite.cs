/*
 * Sprite variable asset that also carries an integer ID.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_Sprite", menuName = "JG_Lib/Data Storage/SO_Variables/Sprite" )]
  public class Var_Sprite : Var_SO<Sprite> {
    public int ID;
  }
}
