using UnityEngine;

namespace JG_Lib.Utility {
  /// <summary>
  /// Lays the children out on an arc in the local XZ plane: each one radious away, spread evenly
  /// over arcAngle degrees centred on forward, and turned to face outward. It runs every frame,
  /// so a new radious shows at once.
  /// </summary>
  [ExecuteAlways]
  public class ArcArrangement : MonoBehaviour {
    public float radious = 1;
    [SerializeField] float arcAngle = 90;

    void Update() {
      int count = transform.childCount;
      for ( int i = 0; i < count; i++ ) {
        // 3 children over 90 degrees sit at -45, 0 and 45; a single child sits on forward.
        float yaw = count == 1 ? 0 : -arcAngle / 2 + arcAngle * i / ( count - 1 );
        var rot = Quaternion.Euler( 0, yaw, 0 );
        var child = transform.GetChild( i );
        child.localPosition = rot * Vector3.forward * radious;
        child.localRotation = rot;
      }
    }
  }
}
