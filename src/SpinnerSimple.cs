/*
 * Rotates a target every frame about the x, y and z axes, each at its own speed in degrees per
 * second.
 */
using DG.Tweening;
using UnityEngine;

public class SpinnerSimple : MonoBehaviour
{
    [SerializeField] bool useLocal = false;

    [SerializeField] Transform toSpin;
    [SerializeField] float xSpeed = 0.0f;
    [SerializeField] float ySpeed = 10.0f;
    [SerializeField] float zSpeed = 0.0f;

    private void LateUpdate()
    {
        // With useLocal on, the axes come from this object's transform, not from toSpin's.
        // Multiplying by deltaTime keeps the turn rate steady, so a speed of 10 at 60 fps turns
        // about 0.17 degrees per frame.
        toSpin.Rotate(right, xSpeed * Time.deltaTime, Space.World);
        toSpin.Rotate(up, ySpeed * Time.deltaTime, Space.World);
        toSpin.Rotate(fwd, zSpeed * Time.deltaTime, Space.World);
    }

    #region Properties
    Vector3 up
    {
        get
        {
            if (useLocal)
                return transform.up;
            else
                return Vector3.up;
        }
    }
    Vector3 right
    {
        get
        {
            if (useLocal)
                return transform.right;
            else
                return Vector3.right;
        }
    }
    Vector3 fwd
    {
        get
        {
            if (useLocal)
                return transform.forward;
            else
                return Vector3.forward;
        }
    }
    #endregion
}
