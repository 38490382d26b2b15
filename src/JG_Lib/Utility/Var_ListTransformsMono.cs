/*
 * Adds its listed transforms to a shared Var_ListTransforms when enabled and removes them when
 * disabled. Each of these steps can be switched off. Reset seeds the list with this object's own
 * transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility {
  public class Var_ListTransformsMono : MonoBehaviour {
    [SerializeField] Var_ListTransforms soList;
    [SerializeField] List<Transform> transforms = new List<Transform>();
    [SerializeField] bool addOnEnable = true;
    [SerializeField] bool removeOnDisable = true;

    void Reset() {
      transforms.Add(transform);
    }
    void OnEnable() {
      if (!addOnEnable) return;
      foreach ( var t in transforms ) {
        soList.AddElement( t );
      }
    }

    void OnDisable() {
      if (!removeOnDisable) return;
      foreach ( var t in transforms ) {
        soList.RemoveElement( t );
      }
    }
  }
}
