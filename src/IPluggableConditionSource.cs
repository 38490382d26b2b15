/*
 * Exposes an object reference, a settable boolean state and a description.
 */
using UnityEngine;

public interface IPluggableConditionSource
{
    Object GetRef();
    bool CurrentState { get; set; }
    string Description { get; set; }
}
