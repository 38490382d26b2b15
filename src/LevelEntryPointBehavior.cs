/*
 * Keeps a static registry of entry points that are enabled during play, with lookups by type name,
 * by distance and by registration order. Components join in OnEnable and leave in OnDisable;
 * ExecuteAlways makes these run in edit mode too, so both return early unless the application is
 * playing.
 */
using System.Collections.Generic;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using WellaNor.Utility;

[ExecuteAlways]
public class LevelEntryPointBehavior : MonoBehaviour
{
    /// <summary>
    /// Being static, this list is shared by every scene; an entry goes only when its component is
    /// disabled or destroyed.
    /// </summary>
    static List<LevelEntryPointBehavior> points = new List<LevelEntryPointBehavior>();

    [ExposedScriptableObject]
    [SerializeField]
    LevelEntryPointType entryPointType;
    [TooltipAttribute("If true, when we enter using to this entry point, then the RespawnerManager will remember, otherwise the RespawnerManager will not get updated to match this one")]
    [SerializeField]
    bool isEntryPointSavable = true;

    public LevelEntryPointType EntryPointType { get => entryPointType; }
    public bool IsEntryPointSavable { get => isEntryPointSavable; }

    public void Setup(bool isSavable, LevelEntryPointType t)
    {
        isEntryPointSavable = isSavable;
        entryPointType = t;
    }

    void OnEnable()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        points.Add(this);
    }
    void OnDisable()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        points.Remove(this);
    }

    /// <summary>
    /// Get an Entry Point by Name.
    /// </summary>
    public static LevelEntryPointBehavior GetEntryPoint(string entryPointName)
    {
        if (string.IsNullOrEmpty(entryPointName))
        {
            return null;
        }
        // Matches on the type asset's name and returns the first registered match, or null.
        return points.Find(p => p.EntryPointType.name == entryPointName);
    }

    /// <summary>
    /// Get the nearest location
    /// </summary>
    public static LevelEntryPointBehavior GetClosest(GameObject comparedTo)
    {
        // Linear scan with a strict less-than, so on a tie the earlier registered point wins;
        // returns null when the registry is empty.
        Vector3 myPos = comparedTo.transform.position;
        LevelEntryPointBehavior closest = null;
        float minDist = Mathf.Infinity;
        foreach (var entryPoint in points)
        {
            float currDist = Vector3.Distance(myPos, entryPoint.transform.position);
            if (currDist < minDist)
            {
                closest = entryPoint;
                minDist = currDist;
            }
        }
        return closest;
    }

    /// <summary>
    /// Do we have any spawn points set up in the level.
    /// </summary>
    public static bool HasPoints()
    {
        return points.Count > 0;
    }

    public static LevelEntryPointBehavior GetFirst()
    {
        // Order follows enabling, not scene hierarchy.
        if (points.Count > 0)
        {
            return points[0];
        }
        return null;
    }
}
