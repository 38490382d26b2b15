/*
 * Asset describing a group of levels: an ordered GameLevel list whose first entry is the start
 * level, with lookups by scene name. Static helpers resolve groups and entry point types from
 * Resources by asset name, which is how saved load points turn back into assets.
 */
using System;
using System.Collections.Generic;
using JG_Lib;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "JG_Lib/Scene Essentials/GameLevel", fileName = "GameLevel")]
public class GameLevelsGroup : ScriptableObject
{
    public bool isGameLevel = true;
    [SerializeField]
    string description = "Some Description about the level";
    [SerializeField]
    string groupCodeName = "";
    [TooltipAttribute("Only Usable In Additive Mode, Ignore for now")]
    [Scene]
    public List<SceneDef> persistantScenes = new List<SceneDef>();
    [FormerlySerializedAs("locations")]
    [TooltipAttribute("Start location is the first location")]
    [SerializeField]
    List<GameLevel> levels = new List<GameLevel>();

    public void AddGameLevel(GameLevel level)
    {
        levels.Add(level);
    }
    /// <summary>
    /// Throws ArgumentOutOfRangeException when the list is empty.
    /// </summary>
    public GameLevel GetFirstLocation()
    {
        return levels[0];
    }
    public GameLevel GetLevel(string locationName)
    {
        // With no match, List.Find returns a default GameLevel whose scene is null, so callers
        // should test IsValid().
        return levels.Find(ol => ol.levelName == locationName || (ol.scene != null && ol.scene.sceneName == locationName));
    }

    public List<string> GetAllLocationNames()
    {
        List<string> allLocationNames = new List<string>();
        foreach (var location in levels)
        {
            allLocationNames.AddToList(location.levelName);
        }
        return allLocationNames;
    }
    public int GetIndexOfLocation(string locationName)
    {
        int i = 0;
        // Unknown names fall back to 0, the start level: with levels A and B, asking for C gives
        // 0, the same as asking for A.
        i = levels.FindIndex(l => l.IsValid() && l.levelName == locationName);
        if (i == -1)
        {
            i = 0;
        }
        return i;
    }

    /// <summary>
    /// True when any group under Resources/LevelsData holds a level with that scene name; the out
    /// values then hold the first match.
    /// </summary>
    public static bool GetDataOfScene(string sceneName, out GameLevelsGroup levelsGroup, out GameLevel gameLevel)
    {
        gameLevel = new GameLevel();
        levelsGroup = null;
        if (string.IsNullOrEmpty(sceneName))
        {
            return false;
        }
        GameLevelsGroup[] allGameLevels = Resources.LoadAll<GameLevelsGroup>("LevelsData");
        GameLevel foundLevel = new GameLevel();
        levelsGroup = Array.Find(allGameLevels, (a) =>
        {
            // Side effect: Array.Find stops at the first true result, so foundLevel ends as that
            // group's level, or as a default one when none matched.
            foundLevel = a.levels.Find(l => l.levelName == sceneName);
            return foundLevel.IsValid();
        });
        if (foundLevel.IsValid())
        {
            gameLevel = foundLevel;
        }
        return levelsGroup != null;
    }
    public static GameLevelsGroup GetLevelsGroup(string levelName)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            return null;
        }
        // The group name doubles as the file name under Resources/LevelsData.
        GameLevelsGroup a = Resources.Load<GameLevelsGroup>("LevelsData/" + levelName);
        if (a == null)
        {
            Debug.LogWarning("Could not find GameLevel " + levelName + " :: Create JG_Lib/Scene Essentials/GameLevel and name it properly and put it in Resources/LevelsData/ directory");
        }
        return a;
    }
    public static LevelEntryPointType GetEntryPointType(string entryPointName)
    {
        // Tries the Resources root, then its EP subfolder.
        var ep = Resources.Load<LevelEntryPointType>(entryPointName);
        if (ep == null)
        {
            ep = Resources.Load<LevelEntryPointType>("EP/" + entryPointName);
        }
        if (ep == null)
        {
            Debug.LogWarning("Could not find entry point of name " + entryPointName + " :: Create JG_Lib/Scene Essentials/EntryPoint and name it properly and put it in the directory named directory Resources/");
        }
        return ep;
    }

    public string GetCurrentGroupName()
    {
        return groupCodeName;
    }
}
