/*
 * Writes this object's transform into a shared Var_Transform while the component is enabled. A
 * static table groups setters by their variable. On disable, each other setter that is still
 * active writes its own transform back, and the last one processed wins. Destroying a variable's
 * final setter clears that variable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility {
  public class Var_TransformSetter : MonoBehaviour {
    [SerializeField] Var_Transform transformVar;
    static Dictionary<Var_Transform,List<Var_TransformSetter>> table = new Dictionary<Var_Transform, List<Var_TransformSetter>>();

    void Awake() {
      if ( table.ContainsKey( transformVar ) ) {
        table[transformVar].Add( this );
      }else {
        table[transformVar] = new List<Var_TransformSetter>{ this }; 
      }
    }
    void OnEnable() {
      transformVar.Value = transform;
    }
    void OnDisable() {
      foreach ( var s in table[transformVar] ) {
        bool isSameRef = s == this;  
        if ( !isSameRef && s.gameObject.activeInHierarchy ) {
          s.transformVar.Value = s.transform;
        }
      }
    }
    void OnDestroy() {
      table[transformVar].Remove(this);
      if ( table[transformVar].Count == 0 ) {
        transformVar.Value = null;
      }
    }
  }
}
