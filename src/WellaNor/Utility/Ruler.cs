/*
 * Measures the world-space distance between two objects' positions, returning 0 while either is
 * unassigned; resetting the component in the editor makes this object the source.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class Ruler : MonoBehaviour
    {
        [SerializeField] private GameObject source;
        [SerializeField] private GameObject target;

        private void Reset()
        {
            this.source = gameObject;
        }

        public float GetDistance()
        {
            if (!this.source || !this.target)
                return 0;

            return Vector3.Distance(this.source.transform.position, this.target.transform.position);
        }
    }
}
