/*
 * Game event asset carrying the old and new level group.
 */
using System;
using JG_Lib.Utility;
using UnityEngine;

[Serializable]
public struct LevelsGroupLeftEventData
{
    public GameLevelsGroup oldLevelsGroup;
    public GameLevelsGroup newLevelGroup;

    public LevelsGroupLeftEventData(GameLevelsGroup oldLevelsGroup, GameLevelsGroup newLevelGroup)
    {
        this.oldLevelsGroup = oldLevelsGroup;
        this.newLevelGroup = newLevelGroup;
    }

    /// <summary>
    /// False when there is no old group, as on a first load, and when both fields hold the same
    /// asset; the comparison uses Unity's equality on assets.
    /// </summary>
    public bool AreLevelsDifferent()
    {
        return oldLevelsGroup != null && newLevelGroup != oldLevelsGroup;
    }
}

[CreateAssetMenu(fileName = "LevelLeftEvent", menuName = "JG_Lib/Game Events/LevelLeftEvent")]
public class JG_LevelsGroupLeftEvent : JG_GameEvent<LevelsGroupLeftEventData>
{
    public LevelsGroupLeftEventData sampleData;
}
