/*
 * Defines a level load target in two forms: GameLoadPointDef references the group and entry point
 * assets directly, while SerializableGameLoadPointDef keeps only their names so it can be saved.
 * Implicit conversions move between the two, and the reverse conversion reloads the assets by name
 * through GameLevelsGroup's Resources lookups.
 */
using System;
using UnityEngine;

public class GameLoadPointAttribute : PropertyAttribute
{
    public GameLoadPointAttribute()
    {
    }
}

[Serializable]
public class SerializableGameLoadPointDef
{
    public string levelsGroupName = "";
    public string levelName = "";
    public string entryPointName = "";

    public SerializableGameLoadPointDef()
    {
    }


    public SerializableGameLoadPointDef(string levelsGroup, string levelName, string entryPointName)
    {
        this.levelsGroupName = levelsGroup;
        this.levelName = levelName;
        this.entryPointName = entryPointName;
    }

    public static implicit operator SerializableGameLoadPointDef(GameLoadPointDef def)
    {
        // A missing definition or group converts to an all-empty record, which IsValid reports as
        // invalid.
        if (def == null || def.levelsGroup == null)
        {
            return new SerializableGameLoadPointDef();
        }
        // Stores the group asset's name, so the round trip only works if that name matches its
        // file under Resources/LevelsData.
        return new SerializableGameLoadPointDef(def.levelsGroup.name, def.GetLevelName(), def.GetEntryPointName());
    }
    public static implicit operator GameLoadPointDef(SerializableGameLoadPointDef def)
    {
        var newLevelsGroup = GameLevelsGroup.GetLevelsGroup(def.levelsGroupName);
        var newEntryPoint = GameLevelsGroup.GetEntryPointType(def.entryPointName);
        return new GameLoadPointDef(newLevelsGroup, def.levelName, newEntryPoint);
    }

    /// <summary>
    /// Only the group name is checked; empty level or entry point names still count as valid.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(levelsGroupName);
    }
}


[Serializable]
public class GameLoadPointDef
{
    public GameLevelsGroup levelsGroup;
    [SerializeField]
    string level = "";
    [SerializeField]
    LevelEntryPointType entryPoint;

    public GameLoadPointDef(GameLevelsGroup levelsGroup, string level, LevelEntryPointType entryPoint)
    {
        this.levelsGroup = levelsGroup;
        this.level = level;
        this.entryPoint = entryPoint;
    }
    public GameLoadPointDef()
    {
    }

    public string GetEntryPointName()
    {
        if (!entryPoint)
        {
            return "";
        }
        return entryPoint.name;
    }

    /// <summary>
    /// Needs levelsGroup assigned; an unknown level name yields a default GameLevel.
    /// </summary>
    public GameLevel GetLevel()
    {
        return levelsGroup.GetLevel(level);
    }

    public string GetLevelName()
    {
        return level;
    }

    public LevelEntryPointType GetEntryPointType()
    {
        return entryPoint;
    }

    public SerializableGameLoadPointDef GetSerializable()
    {
        return this;
    }
}
