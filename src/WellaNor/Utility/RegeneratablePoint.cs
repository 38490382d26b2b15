/*
 * Keeps a reference to one point object held as a child of this transform. The point can be
 * replaced with a fresh prefab instance or destroyed, and hasPoint reports whether one is present.
 */
using UnityEngine;



namespace WellaNor.Utility
{
    //Used for a parent to insure availability when ever sibbling is destroyed

    public class RegeneratablePoint : MonoBehaviour
    {
        //Inspector
        [Header("Set in inspector to count as game start point")]
        [SerializeField]
        private GameObject point;


        //Properties
        public bool hasPoint => point != null;


        //Funtions
        private void Reset()
        {
            // Runs when the component is added or reset in the editor, taking the first child as
            // the starting point.
            if (transform.childCount > 0)
                point = transform.GetChild(0).gameObject;
        }

        public void Add(GameObject pointPrefab)
        {
            var go = Instantiate(pointPrefab);
            // The reference is replaced without touching any earlier point, which remains a child
            // of this transform.
            point = go;
            go.transform.SetParent(transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
        }

        public void Remove()
        {
            if (point == null)
                return;
            // Unity destroys the object at the end of the frame, after which the reference
            // compares equal to null and hasPoint becomes false.
            Destroy(point);
        }
    }
}
