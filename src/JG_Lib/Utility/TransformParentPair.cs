/*
 * Records a transform, its parent, and its local position and rotation when constructed. Restore
 * later reparents the transform and puts those local values back. Restore does nothing if either
 * transform has been destroyed.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  public class TransformParentPair {
    public Transform t;
    public Transform parent;
    public Vector3 startLocalPos;
    public Quaternion startLocalRot = Quaternion.identity;

    public TransformParentPair( Transform t, Transform parent ) {
      this.t = t;
      this.parent = parent;
      this.startLocalPos = t.localPosition;
      this.startLocalRot = t.localRotation;
    }
    public void Restore() {
      if ( t && parent ) {
        t.SetParent( parent );
        t.localPosition = startLocalPos;
        t.localRotation = startLocalRot;
      }
    }
  }
}
