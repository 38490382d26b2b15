using UnityEngine;

namespace JG_Lib.Utility {
    /// <summary>
    /// Turns this object at a steady speed, in degrees per second about each axis, while enabled.
    /// </summary>
    public class Spinner : MonoBehaviour {
        [SerializeField] private Vector3 speed = new Vector3(0, 90, 0);
        [SerializeField] private Space space = Space.Self;

        private void Update() {
            transform.Rotate(speed * Time.deltaTime, space);
        }
    }
}
