/*
 * Switches a set of rigidbodies between simulated and kinematic as one group. The list comes from
 * this object and its children, inactive ones included, on editor reset or at Start when left
 * empty, and Start then applies startActivity once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WellaNor.Utility
{
    public class BodiesController : MonoBehaviour
    {
        [SerializeField] private List<Rigidbody> bodies = new List<Rigidbody>();
        [SerializeField] private bool startActivity;

        [Header("Read Only")]
        [SerializeField] private bool currentActivity;

        private void Reset()
        {
            this.bodies = this.GetComponentsInChildren<Rigidbody>(true).ToList(); 
        }

        private void Start()
        {
            if (this.bodies.Count == 0)
            {
                this.bodies = this.GetComponentsInChildren<Rigidbody>(true).ToList();
            }
            this.SetActivity(this.startActivity);
        }

        public void SetActivity(bool toState)
        {
            this.currentActivity = toState;
            foreach (var body in this.bodies)
            {
                // True means simulated physics, because isKinematic takes the opposite value, so
                // SetActivity(false) freezes every listed body.
                body.isKinematic = !toState;
            }
        }
    }
}
