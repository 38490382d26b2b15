/*
 * A read-only 3D condition that is true when any collider on objToTest is inside the trigger
 * group. It checks the object's own colliders, or those of its children as well when
 * scanChildrenOfObjToTest is set. Unlike the 2D variant it has no tag fallback. Setting
 * CurrentState only logs a warning.
 */
using JG_Lib.Utility;
using UnityEngine;

public class PC_IsInTrigger3D : MonoBehaviour, IPluggableConditionSource
{
    [SerializeField] private string description = "";
    [SerializeField] private TriggerDelegatorsGroup group = default;
    [SerializeField] private GameObject objToTest;
    [SerializeField] private bool scanChildrenOfObjToTest;
    private void Reset()
    {
        description = name + "_IsInTrigger";
    }
    public bool CurrentState
    {
        get
        {
            if (!objToTest)
                return false;
            if (!group)
                return false;

            Collider[] colsOfObjToTest = null;
            // With the flag on, colliders anywhere under objToTest count; with it off, only
            // colliders on objToTest itself count.
            if (scanChildrenOfObjToTest)
                colsOfObjToTest = objToTest.GetComponentsInChildren<Collider>();
            else
                colsOfObjToTest = objToTest.GetComponents<Collider>();


            foreach (var colOfObjToTest in colsOfObjToTest)
            {
                bool inTrigger = group.IsColIn(colOfObjToTest);
                if (inTrigger)
                    return true;
            }

            return false;

        }
        set
        {
            Debug.LogWarning("Cant be assigned directly");
        }
    }

    public string Description { get => description; set => description = value; }


    public Object GetRef()
    {
        return this;
    }
}
