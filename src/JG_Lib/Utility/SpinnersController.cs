/*
 * Switches a set of Spinner and SpinnerSimple components on or off together, collects them from
 * children when the component is reset in the editor, and can apply a configured start state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {
    public class SpinnersController : MonoBehaviour {
        [SerializeField] private bool useStartActivity = true;
        [SerializeField] private List<Spinner> spinners = new List<Spinner>();
        [SerializeField] private List<SpinnerSimple> sSpinners = new List<SpinnerSimple>();
        [SerializeField] private bool startActivity;
        [Header("Read Only")]
        [SerializeField] private bool currActivity;

        private void Reset() {
            // The true argument includes inactive children, so spinners on disabled objects are
            // still collected and switched.
            spinners = GetComponentsInChildren<Spinner>(true).ToList();
            sSpinners = GetComponentsInChildren<SpinnerSimple>(true).ToList();
        }

        private void Start() {
            if(useStartActivity)
                SetActivity(startActivity);
        }

        public void SetActivity(bool newActivity) {
            // currActivity only mirrors the last value set; nothing in this class reads it back.
            currActivity = newActivity;
            foreach (Spinner spinner in spinners)
                spinner.enabled = newActivity;
            foreach (SpinnerSimple spinner in sSpinners)
                spinner.enabled = newActivity;
        }
    }
}
