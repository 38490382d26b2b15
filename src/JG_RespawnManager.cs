/*
 * Keeps one respawn record per respawner type and drives respawning from them. RequestRespawnBy
 * looks up a usable record, stores the target in the shared JG_ActiveRespawnData asset and asks
 * LevelsManagerAdv to load that level alone; when the saving system later reports recovered state,
 * the respawning flag is lowered and the active data cleared. S_RespawnManager saves and restores
 * the record list through respawnersData and SetSpawnData.
 */
using System.Collections.Generic;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using WellaNor.Utility;

public class JG_RespawnManager : Singleton<JG_RespawnManager>
{
    public const string debuggerChannel = "Respawner";

    /// <summary>
    /// Merged into GameLevelIdentityInfo's before-unload exclusions on each respawn.
    /// </summary>
    [TooltipAttribute("These tags will NOT be saved, if we are changing scene due to respawning")]
    [SerializeField]
    List<string> exclusionTagsWhileRespawning = new List<string>() { "PlayerSelector" };

    [HeaderAttribute("Read Only")]
    [SerializeField]
    List<JG_SerializableRespawnerObjData> m_respawnersData = new List<JG_SerializableRespawnerObjData>();
    public List<JG_SerializableRespawnerObjData> respawnersData { get => m_respawnersData; }

    [ExposedScriptableObject]
    [SerializeField]
    JG_ActiveRespawnData activeRespawnData;

    [SerializeField]
    Var_bool areWeRespawning;

    protected override void Awake()
    {
        base.Awake();
        // Subscribes to the saving system's recovered-state event, whose handler ends the respawn
        // cycle.
        Singleton<JG_SavingSystem>.instance.E_onRecoveredState.Connect(OnFinishedRecoveringState);
    }

    private void Start()
    {
        // With no active respawn asset assigned, the shared flag is reset here and again in
        // OnEnable.
        if (activeRespawnData == null && areWeRespawning)
        {
            areWeRespawning.Value = false;
        }
    }

    private void OnEnable()
    {
        if (activeRespawnData == null && areWeRespawning)
        {
            areWeRespawning.Value = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Uses cachedInstance rather than instance, and disconnects only while the saving system
        // still exists.
        if (Singleton<JG_SavingSystem>.cachedInstance)
        {
            Singleton<JG_SavingSystem>.cachedInstance.E_onRecoveredState.Disconnect(OnFinishedRecoveringState);
        }
    }

    void OnApplicationQuit()
    {
        if (areWeRespawning)
        {
            areWeRespawning.Value = false;
        }
        // No need to save activeRespawnData, because that gets cleared and changed upon every time we respawn anyway
        activeRespawnData.ClearData();
    }

    public void SetSpawnData(List<JG_SerializableRespawnerObjData> spawnData)
    {
        // Replaces the list reference outright; later upserts edit the list that was passed in.
        m_respawnersData = spawnData;
    }
    public void SetSpawnData(JG_RespawnerObjType t, GameLoadPointDef loadPoint, string respawnerKey, string charaOnPoint)
    {
        // Upserts one record per type: e.g. with an empty list and type EntryPoint, FindIndex
        // gives -1, a new record is appended at index 0 and then filled in.
        int objIndex = respawnersData.FindIndex((r) => r.respawnerType == t);
        if (objIndex == -1)
        {
            respawnersData.Add(new JG_SerializableRespawnerObjData { respawnerType = t });
            objIndex = respawnersData.Count - 1;
        }
        respawnersData[objIndex].UpdateRespawnerObjData(respawnerKey, loadPoint, charaOnPoint);
    }

    public void RequestRespawnBy(JG_RespawnerObjType respawnMethod, bool fallBackToContinue)
    {
        // Tests the asset (Unity's null check), not its value, so an assigned flag is raised here.
        if (areWeRespawning)
        {
            areWeRespawning.Value = true;
        }
        JG_SerializableRespawnerObjData entry = GetRespawnerObj(respawnMethod);
        // With no usable record and no fallback, the method returns without loading anything.
        if (entry == null)
        {
            // Means we don't have the values set, go to last checkpoint
            if (fallBackToContinue)
            {
                activeRespawnData.ClearData();
                // Clears the active data first, then continues from the current save slot.
                RequestContinueGame();
            }

            return;
        }

        Singleton<GameLevelIdentityInfo>.instance.AddToExclusionTagsBeforeUnload(exclusionTagsWhileRespawning);

        activeRespawnData.targetRespawnType = respawnMethod;
        activeRespawnData.loadPoint = entry.loadPoint;

        Singleton<LevelsManagerAdv>.instance.LoadLevelSingle(entry.loadPoint);
        // Event will handle the things later
    }

    public JG_SerializableRespawnerObjData GetRespawnerObj(JG_RespawnerObjType respawnerType)
    {
        if (respawnerType == JG_RespawnerObjType.None)
        {
            return null;
        }
        // Option isn't set, automatically exit with null
        JG_SerializableRespawnerObjData entry = respawnersData.Find(t => t.respawnerType == respawnerType);
        // Returns null unless the record has a key and its load point names a group.
        if (entry == null || (!entry.IsValid()) || entry.loadPoint == null || !entry.loadPoint.IsValid())
        {
            return null;
        }
        return entry;
    }

    void RequestContinueGame()
    {
        var alreadyLoadedLevelData = Singleton<JG_SavingSystem>.instance.GetCurrSlotData(true);
        Singleton<LevelsManagerAdv>.instance.ContinueGame(alreadyLoadedLevelData);
    }

    void OnFinishedRecoveringState(Dictionary<string, object> data)
    {
        // The recovered data itself is not read.
        if (areWeRespawning)
        {
            areWeRespawning.Value = false;
        }
        // No need to save activeRespawnData, because that gets cleared and changed upon every time we respawn anyway
        activeRespawnData.ClearData();
    }
}
