/*
 * 3D counterpart of the 2D trigger group: it keeps TriggerDelegator references, exposes them as a
 * base-typed list, and converts each entered or exited component to a Collider for its inspector
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WellaNor.Utility;
using JG_Lib;

public class TriggerDelegatorsGroup : TriggerDelegatorsGroupBase<TriggerDelegator>
{
    protected override List<TriggerDelegatorBase> delegators
    {
        get
        {
            return delegatorsGroup.Cast<TriggerDelegatorBase>().ToList();
        }
        set
        {
            delegatorsGroup = value.Cast<TriggerDelegator>().ToList();
        }
    }


    [SerializeField] List<TriggerDelegator> delegatorsGroup = new List<TriggerDelegator>();

    [SerializeField] ColliderUnityEvent onEntered, onExitted;
    protected override void I_OnEnter(Component col)
    {
        onEntered?.Invoke(GetColliderFromComponent(col));
    }

    protected override void I_OnExit(Component col)
    {
        onExitted?.Invoke(GetColliderFromComponent(col));
    }

    /// <summary>
    /// Null input gives null; a component that is a Collider is returned as is, otherwise the
    /// Collider on its GameObject, or null if there is none.
    /// </summary>
    private Collider GetColliderFromComponent(Component com)
    {
        if (!com)
            return null;

        if ((com as Collider))
            return (com as Collider);

        return com.GetComponent<Collider>();
    }
}
