/*
 * Each frame, stops the trail from emitting while Time.timeScale is approximately zero and resumes
 * it otherwise. Awake looks up the renderer if none was assigned.
 */
using UnityEngine;

namespace JG_Lib.Utility {

  public class TrailRendTimeScaleDisabler : MonoBehaviour {
    [SerializeField] TrailRenderer trailRenderer;

    void Reset() {
      trailRenderer = GetComponent<TrailRenderer>();
    }

    void Awake() {
      if ( !trailRenderer ) {
        trailRenderer = GetComponent<TrailRenderer>();
      }
    }
    void Update() {
      trailRenderer.emitting = !Mathf.Approximately( Time.timeScale,0 );
    }
  }
}
