/*
 * Exposes its object's pose so senses measure and cast from this child point rather than the
 * agent's root.
 */
using UnityEngine;

namespace JG_Lib.AI
{
    public class SensePivot : MonoBehaviour
    {
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        public Vector3 eulerAngles => transform.eulerAngles;
        public Vector3 forward => transform.forward;
    }
}
