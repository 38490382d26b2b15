/*
 * Tracks which components are currently inside a group of trigger delegators. Enter and exit
 * reports arrive through OnEnteredInDelegator and OnExitFromDelegator, which filter by tag, keep
 * inCols free of duplicates, call the subclass hook and then raise the C# event. A component is
 * removed only once no delegator in the group still reports HasCol for it, so moving between
 * overlapping delegators produces no exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WellaNor.Utility;

public abstract class TriggerDelegatorsGroupBase : MonoBehaviour
{
    protected abstract List<TriggerDelegatorBase> delegators { get; set; }

    [Tooltip("Leave as empty to detect all, you can also use Any, None")]
    [SerializeField] protected string[] tags = new string[0];

    [Header("Read Only")]
    [SerializeField] List<Component> inCols = new List<Component>();

    protected abstract void I_OnEnter(Component col);
    protected abstract void I_OnExit(Component col);

    public event Action<Component> onEnter, onExit;

    public List<Component> GetInCols { get => inCols; }

    protected virtual void Awake()
    {

    }
    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public bool HasColsIn => inCols.Count != 0;

    public virtual bool IsColIn(Component colToTest)
    {
        return GetInCols.Find(x => x == colToTest) != null;
    }


    public bool isFull => inCols.Count != 0;

    /// <summary>
    /// With nothing tracked and getPlayerIfNone set, falls back to the first object tagged Player,
    /// or null if none exists; otherwise ofIndex is clamped into range, so 7 with three entries
    /// yields the last one.
    /// </summary>
    public GameObject GetCol(int ofIndex, bool getPlayerIfNone)
    {
        GameObject col = null;
        if (inCols.Count == 0 && getPlayerIfNone)
        {
            col = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            ofIndex = Mathf.Clamp(ofIndex, 0, inCols.Count - 1);
            var c = inCols[ofIndex];
            col = c.gameObject;
        }
        return col;
    }

    public void SetTags(List<string> tags)
    {
        this.tags = tags.ToArray();
    }
    public void SetTags(string[] tags)
    {
        this.tags = tags;
    }

    protected void OnEnteredInDelegator(Component col)
    {
        if (!IsGoodCol(col))
            return;

        if (inCols.Contains(col))
            return;

        inCols.Add(col);
        I_OnEnter(col);
        onEnter?.Invoke(col);
    }

    protected void OnExitFromDelegator(Component col)
    {
        if (!IsGoodCol(col))
            return;

        if (!inCols.Contains(col))
            return;

        foreach (var d in delegators)
        {
            if (d.HasCol(col))
                return;
        }

        inCols.Remove(col);
        I_OnExit(col);
        onExit?.Invoke(col);
    }

    /// <summary>
    /// Rules in order: "Any" accepts all, then "None" rejects all, then an empty array accepts all,
    /// else the component's tag must be listed; e.g. {"Any","None"} accepts, while {"Enemy"}
    /// rejects a "Player" tag.
    /// </summary>
    public virtual bool IsGoodCol(Component col)
    {
        if (tags.Contains("Any"))
            return true;

        if (tags.Contains("None"))
            return false;

        return tags.Count() == 0 || tags.Contains(col.tag);
    }
}
