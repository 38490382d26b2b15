/*
 * Changes the radious of the ArcArrangement on the same object by a given step, and can restore
 * the value captured in Start.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [RequireComponent( typeof(ArcArrangement) )]
  public class ArcArrangementStepper : MonoBehaviour {
    ArcArrangement arrangement;
    float startStep;
    void Start() {
      arrangement = GetComponent<ArcArrangement>();
      startStep = arrangement.radious;
    }
    public void Step( float stepAmount ) {
      arrangement.radious += stepAmount;
    }
    public void ResetStep() {
      arrangement.radious = startStep;
    }
  }
}
