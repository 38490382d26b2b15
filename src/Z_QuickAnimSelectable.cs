/*
 * Marks an object with owner GameObjects and a priority. CheckName returns true when any
 * non-destroyed owner's name contains the given text, case-sensitively.
 */
using UnityEngine;

public class Z_QuickAnimSelectable : MonoBehaviour
{
    public GameObject[] owners = { };

    [SerializeField]
    private int priority = 0;

    public int GetPriority => priority;

    public bool CheckName(string n)
    {
        foreach (var o in owners)
            if (o && o.name.Contains(value: n))
                return true;

        return false;
    }
}
