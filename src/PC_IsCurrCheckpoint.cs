/*
 * Pluggable condition that is true while LevelsManagerAdv's last entry point name equals the
 * plugged entry point asset's name; with nothing plugged, it is false.
 */
using System;
using JG_Lib.Utility;
using UnityEngine;

public class PC_IsCurrCheckpoint : MonoBehaviour, IPluggableConditionSource
{
    public LevelEntryPointType epToTestFor;

    public bool CurrentState
    {
        get
        {
            if (!epToTestFor)
            {
                return false;
            }
            return LevelsManagerAdv.instance.LastEntryPointName == epToTestFor.name;
        }
        // Setters only log a warning; the state is derived and cannot be written.
        set
        {
            Debug.LogWarning("Can not assign Current State of IsCurrCheckpoint, we are either at the current checkpoint or not");
        }
    }
    public string Description
    {
        get
        {
            if (!epToTestFor)
            {
                return "PC_IsCurrCheckpoint, Please Plug An Entry Point";
            }
            return "IsCurrentEntryPoint " + epToTestFor.name;
        }
        set
        {
            Debug.LogWarning("Can not assign directly");
        }
    }

    /// <summary>
    /// Hands back this component as the condition's object reference.
    /// </summary>
    public UnityEngine.Object GetRef()
    {
        return this;
    }
}
