/*
 * Holds a list of transforms and a flag set in the inspector, and exposes both through read-only
 * properties.
 */
using JG_Lib.Saving;
using System.Collections.Generic;
using UnityEngine;

public class SavabilityController : MonoBehaviour
{
    public List<Transform> GetHeadsToControl
    {
        get
        {
            return headsToControl;
        }
    }

    public bool NewDontSaveVal
    {
        get
        {
            return newDontSaveVal;
        }
    }

    private void Reset()
    {
        // Reset adds this object's own transform, so a newly added component lists itself.
        headsToControl.Add(transform);
    }
    [SerializeField] List<Transform> headsToControl = new List<Transform>();
    [SerializeField] bool newDontSaveVal = true;
}
