/*
 * Saves and restores the CurrentState of each listed PC_Instance in a dictionary keyed by "cond_"
 * plus its Description. Null entries are skipped in both directions.
 */
using UnityEngine;
using JG_Lib.Utility;
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Saving;
using Newtonsoft.Json;

public class S_PC_Instance : SceneSavable
{
    [SerializeField] private PC_Instance[] instances = new PC_Instance[0];
    public override object CaptureState()
    {
        Dictionary<string, object> data = GetNewDataStruct();

        foreach (PC_Instance instance in instances)
        {
            if (instance == null) continue;
            // Instances that share a description share one key, so the last one written wins. For
            // example, two instances named "Gate" save a single "cond_Gate", and on recovery both
            // get that value.
            data["cond_" + instance.Description] = instance.CurrentState;
        }

        return data;
    }



    public override void RecoverState(object data)
    {
        Dictionary<string, object> dataOfTheInstances = GetState(data);

        foreach (PC_Instance instance in instances)
        {
            if (instance == null) continue;
            // Instances with no key in the saved data keep their current state.
            if (!dataOfTheInstances.TryGetValue("cond_" + instance.Description, out object saved)) continue;
            // The stored value is converted back to bool through FileSaver.JToObject before it is
            // assigned.
            instance.CurrentState = FileSaver.JToObject<bool>(saved);
        }

    }
}
