/*
 * Saves and restores JG_RespawnManager's respawn records as part of scene saving, and after
 * loading records the entry point the player arrived through as the EntryPoint respawn record.
 */
using System.Collections.Generic;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;

public class S_RespawnManager : SceneSavable
{
    public const string lastRespawnersData = "Last Respawner Fire";
    public const string targetSpawnMethodKey = "Target Respawn Method";

    public override int SavablePriority
    {
        get => 800;
    }

    protected override void Reset()
    {
        key.idType = JG_Lib.StringGuid.IDType.Custom;
        key.uniqueIdentifier = "RespawnManager";
    }

    public override object CaptureState()
    {
        Dictionary<string, object> data = GetNewDataStruct();
        // Stores the live list reference under the lastRespawnersData key.
        data[lastRespawnersData] = JG_RespawnManager.cachedInstance.respawnersData;
        return data;
    }

    public override void OnBeforeReadAndSpread(string loadedScene)
    {
        base.OnBeforeReadAndSpread(loadedScene);
        SetEntryPointToCurrLevel();
    }

    public override void RecoverState(object data)
    {
        Dictionary<string, object> dataDict = GetState(data);
        // The stored value is converted back with FileSaver.JToObject before the list is handed
        // over.
        List<JG_SerializableRespawnerObjData> respawnObjs = FileSaver.JToObject<List<JG_SerializableRespawnerObjData>>(dataDict[S_RespawnManager.lastRespawnersData]);
        JG_RespawnManager.cachedInstance.SetSpawnData(respawnObjs);
        SetEntryPointToCurrLevel();
    }

    static void SetEntryPointToCurrLevel()
    {
        // Returns quietly when no registered entry point matches the last entry name or the point
        // is not savable.
        var entryPoint = LevelEntryPointBehavior.GetEntryPoint(Singleton<LevelsManagerAdv>.instance.LastEntryPointName);
        if (!entryPoint)
        {
            return;
        }
        if (!entryPoint.IsEntryPointSavable)
        {
            return;
        }
        var loadPointDef = LevelsManagerAdv.instance.GetLoadPointFromLastEntryPoint();
        // Requires a Player-tagged object with an ICharaTypeGetter component; the key is the entry
        // point's GameObject name, not its type asset's name.
        string charaName = GameObject.FindGameObjectWithTag("Player").GetComponent<ICharaTypeGetter>().GetCharaType().name;
        Singleton<JG_RespawnManager>.instance.SetSpawnData(JG_RespawnerObjType.EntryPoint, loadPointDef, entryPoint.name, charaName);
    }
}
