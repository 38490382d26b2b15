/*
 * Marks one point of an AI_Path. Its position and rotation come from the Point transform, which
 * Reset sets to this object's own transform.
 */
using UnityEngine;

namespace JG_Lib.AI
{

    public class AI_WayPoint : MonoBehaviour
    {
        [SerializeField] private Transform point;
        [SerializeField] private bool facePointForward;

        public Transform Point => point;

        public bool FacePointForward => facePointForward;

        public Vector3 position => Point.position;
        public Quaternion rotation => Point.rotation;

        private void Reset()
        {
            point = transform;
        }
    } 
}
