/*
 * Applies the sorting order passed in by SetSortOrderByYAbs to the renderers of the listed
 * particle systems, in edit mode as well as play mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {

  [ExecuteAlways]
  public class SetSortOrderByYParticles : SetSortOrderByYAbs {
    [SerializeField] List<ParticleSystem> particles = new List<ParticleSystem>();
    /// <summary>
    /// This list is filled in Start from the particle list, so UpdateSortOrder only reaches
    /// renderers that were present at that point.
    /// </summary>
    List<ParticleSystemRenderer> renderers = new List<ParticleSystemRenderer>();
    protected override void Reset() {
      base.Reset();
      particles = GetComponentsInChildren<ParticleSystem>().ToList();

    }
    protected override void Start() {
      base.Start();
      // An empty particle list falls back to the active particle systems on this object and its
      // children.
      if ( particles == null || particles.Count == 0) {
        particles = GetComponentsInChildren<ParticleSystem>().ToList();
      }
      foreach ( var p in particles ) {
        renderers.Add( p.GetComponent<ParticleSystemRenderer>() );
      }
    }

    protected override void  UpdateSortOrder( int i ) {
      foreach ( var r in renderers ) {
        r.sortingOrder = i;
      }
    }
  }
}
