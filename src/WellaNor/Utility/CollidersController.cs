/*
 * Enables or disables a set of colliders together. The list comes from this object and its
 * children, inactive included, on editor reset or at Start when empty. Start applies startActivity
 * once, and currentActivity only mirrors the last state set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WellaNor.Utility
{
    public class CollidersController : MonoBehaviour
    {
        [SerializeField] private List<Collider> cols = new List<Collider>();
        [SerializeField] private bool startActivity;

        [Header("Read Only")]
        [SerializeField] private bool currentActivity;

        private void Reset()
        {
            this.cols = this.GetComponentsInChildren<Collider>(true).ToList(); 
        }

        private void Start()
        {
            if (this.cols.Count == 0)
            {
                this.cols = this.GetComponentsInChildren<Collider>(true).ToList();
            }
            this.SetActivity(this.startActivity);
        }

        public void SetActivity(bool toState)
        {
            this.currentActivity = toState;
            foreach (var col in this.cols)
            {
                col.enabled = toState;
            }
        }
    }
}
