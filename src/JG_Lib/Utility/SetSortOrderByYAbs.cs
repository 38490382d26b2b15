using UnityEngine;

namespace JG_Lib.Utility {
  /// <summary>
  /// Sorts by height: every frame the order is -y * precision + offset, so what stands lower
  /// draws in front (y 1.5 gives -150, y -2 gives 200). Subclasses hand the order to their
  /// renderers.
  /// </summary>
  [ExecuteAlways]
  public abstract class SetSortOrderByYAbs : MonoBehaviour {
    [SerializeField] protected float precision = 100;
    [SerializeField] protected int offset;

    protected virtual void Reset() {
    }

    protected virtual void Start() {
    }

    void LateUpdate() {
      UpdateSortOrder( Mathf.RoundToInt( -transform.position.y * precision ) + offset );
    }

    protected abstract void UpdateSortOrder( int i );
  }
}
