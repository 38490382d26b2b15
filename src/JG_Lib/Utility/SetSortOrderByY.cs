/*
 * Applies the sorting order passed in by SetSortOrderByYAbs to each listed SpriteRenderer, in edit
 * mode as well as play mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {
  [ExecuteAlways]
  public class SetSortOrderByY : SetSortOrderByYAbs {
    [SerializeField] List<SpriteRenderer> srs = new List<SpriteRenderer>();
    protected override void Reset() {
      base.Reset();
      srs = GetComponentsInChildren<SpriteRenderer>().ToList();
      
    }
    protected override void Start() {
      base.Start();
      // If the list was left empty in the inspector, Start collects each active SpriteRenderer on
      // this object and its children.
      if ( srs == null || srs.Count == 0) {
        srs = GetComponentsInChildren<SpriteRenderer>().ToList();
      }
    }

    protected override void  UpdateSortOrder( int i ) {
      foreach ( var sr in srs ) {
        sr.sortingOrder = i;
      }
    }
  }
}
