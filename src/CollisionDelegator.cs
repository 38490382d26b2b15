/*
 * Forwards this object's collision enter and exit messages to inspector-assigned events, passing
 * the Collision along; RequireComponent keeps a Collider on the object.
 */
using UnityEngine;
using JG_Lib.Utility;


[RequireComponent(typeof(Collider))]
public class CollisionDelegator : MonoBehaviour
{
    public Collider GetCollider
    {
        get
        {
            // Looked up again on every access.
            return GetComponent<Collider>();
        }
    }

    public UnityCollisionEvent onCollisionEnter, onCollisionExit;

    void OnCollisionEnter(Collision col)
    {
        onCollisionEnter?.Invoke(col);
    }

    void OnCollisionExit(Collision col)
    {
        onCollisionExit?.Invoke(col);
    }
}
