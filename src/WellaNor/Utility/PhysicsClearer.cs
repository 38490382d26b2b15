/*
 * Strips components from this object and its children in a fixed order: MonoBehaviours other than
 * itself, CharacterJoints, Rigidbodies, then Colliders, each stage switched by its own flag.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    /// <summary>
    /// SelectionBase makes scene-view clicks on a child select this object.
    /// </summary>
    [SelectionBase]
    public class PhysicsClearer : MonoBehaviour
    {
        [SerializeField] private bool clearJoints = true;
        [SerializeField] private bool clearRigids = true;
        [SerializeField] private bool clearCols = false;
        [SerializeField] private bool clearMonos = true;

        public void Clear()
        {
            if (clearMonos)
            {
                var monos = GetComponentsInChildren<MonoBehaviour>();
                foreach (var m in monos)
                {
                    if (m == this)
                        continue;

                    DestroyImmediate(m);
                }
            }

            if (clearJoints)
            {
                // Joints go before Rigidbodies because a CharacterJoint requires a Rigidbody and
                // Unity refuses to remove a required component; DestroyImmediate removes them at
                // once, so the next stage sees them gone.
                var joints = GetComponentsInChildren<CharacterJoint>();
                foreach (var j in joints)
                {
                    DestroyImmediate(j);
                }
            }


            if (clearRigids)
            {
                var rigids = GetComponentsInChildren<Rigidbody>();
                foreach (var r in rigids)
                {
                    DestroyImmediate(r);
                }
            }

            if (clearCols)
            {
                var cols = GetComponentsInChildren<Collider>();
                foreach (var c in cols)
                {
                    DestroyImmediate(c);
                }
            }
        }
    }
}
