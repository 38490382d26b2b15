/*
 * Holds, as a singleton, the tag lists that decide what is saved when a level finishes loading and
 * before it unloads, plus tags to exclude at each point; JG_RespawnManager appends its respawn
 * exclusions here before changing level.
 */
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;

public class GameLevelIdentityInfo : Singleton<GameLevelIdentityInfo>
{
    [TooltipAttribute("All to save everything")]
    public List<string> tagsToSaveOnLoaded = new List<string>() { "All", "Gameplay", "Inventory" };
    [TooltipAttribute("All to save everything")]
    public List<string> tagsToSaveBeforeUnLoaded = new List<string>() { "All", "Gameplay", "Inventory" };
    public List<string> tagsToExcludeOnLoaded = new List<string>();
    public List<string> tagsToExcludeBeforeUnloaded = new List<string>();

    public void AddToExclusionTagsBeforeUnload(List<string> exclusionTagsWhileRespawning)
    {
        tagsToExcludeBeforeUnloaded.AddList<string>(exclusionTagsWhileRespawning);
    }
}
