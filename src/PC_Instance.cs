/*
 * Stores a plain boolean condition with a description that can be set in the inspector or through
 * the properties. Reset seeds the description with the object's name. S_PC_Instance saves and
 * restores CurrentState under that description.
 */
using UnityEngine;
using JG_Lib.Utility;
using JG_Lib;
using JG_Lib.Saving;
using Newtonsoft.Json;

public class PC_Instance : MonoBehaviour, IPluggableConditionSource
{
    [SerializeField] private string description = "";
    [SerializeField] private bool currentState = false;

    private void Reset()
    {
        description = name;
    }
    public string Description { get => description; set => description = value; }
    public bool CurrentState { get => currentState; set => currentState = value; }
    public UnityEngine.Object GetRef()
    {
        return this;
    }
}
