/*
 * Supplies the 2D variant of a trigger group: it stores TriggerDelegator2D references, exposes
 * them as a base-typed list, and turns each entered or exited component into a Collider2D for its
 * inspector events.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WellaNor.Utility;
using JG_Lib.Utility;

public class TriggerDelegators2DGroup : TriggerDelegatorsGroupBase<TriggerDelegator2D> 
{
    protected override List<TriggerDelegatorBase> delegators
    {
        get
        {
            // Builds a new list on each read, so changes to the returned list do not reach
            // delegatorsGroup.
            return ((delegatorsGroup.Cast<TriggerDelegatorBase>()).ToList()); ;
        }
        set
        {
            // Cast throws if any item is not a TriggerDelegator2D.
            delegatorsGroup = value.Cast<TriggerDelegator2D>().ToList();
        }
    }

    [SerializeField] protected List<TriggerDelegator2D> delegatorsGroup = new List<TriggerDelegator2D>();



    [Header("2D Settings")]
    [SerializeField] UnityCollider2DEvent onEntered, onExitted;


    Collider2D GetColliderFromComp(Component c)
    {
        var colTyped = c as Collider2D;

        if (colTyped)
            return colTyped;

        colTyped = c.GetComponent<Collider2D>();

        return colTyped;
    }
    protected override void I_OnEnter(Component col)
    {
        onEntered?.Invoke(GetColliderFromComp(col));
    }

    protected override void I_OnExit(Component col)
    {
        onExitted?.Invoke(GetColliderFromComp(col));
    }
}
