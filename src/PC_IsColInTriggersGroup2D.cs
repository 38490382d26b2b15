/*
 * A read-only condition that is true when any 2D collider on objToTest or its children is inside
 * the trigger group. It is false when the group or the object is missing. Assigning CurrentState
 * only logs a warning.
 */
using JG_Lib.Utility;
using UnityEngine;

public class PC_IsColInTriggersGroup2D : MonoBehaviour, IPluggableConditionSource
{
    [SerializeField] private string description = "";
    [SerializeField] private TriggerDelegators2DGroup group = default;
    [SerializeField] private GameObject objToTest = default;
    [SerializeField] private string objToTestTag = "";
    private void Reset()
    {
        description = name + "_IsInTrigger";
    }
    public bool CurrentState {
        get
        {
            if (!group)
                return false;
            if (!objToTest)
            {
                // When objToTest isn't assigned, it is looked up by tag and cached, so later reads
                // skip the search. An empty tag or no match returns false.
                if (!string.IsNullOrEmpty(objToTestTag))
                    objToTest = GameObject.FindGameObjectWithTag(objToTestTag);

                if (!objToTest)
                    return false;
            }

            var objCols = objToTest.GetComponentsInChildren<Collider2D>();
            // Returns on the first collider found inside the group.
            foreach (var col in objCols)
            {
                bool inTrigger = group.IsColIn(col);
                if(inTrigger)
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
