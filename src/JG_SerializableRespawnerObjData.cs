/*
 * Saved record of the last respawn point for one respawner type: its key, the load point stored as
 * asset names, and the character standing there.
 */
using System;

[Serializable]
public class JG_SerializableRespawnerObjData
{
    public JG_RespawnerObjType respawnerType;
    public string key = "";
    public SerializableGameLoadPointDef loadPoint = new SerializableGameLoadPointDef();
    public string charaOnPoint = "";

    public JG_SerializableRespawnerObjData() { }

    public JG_SerializableRespawnerObjData(JG_RespawnerObjType respawnerType, GameLoadPointDef loadPoint, string key, string charaOnPoint)
    {
        this.respawnerType = respawnerType;
        this.loadPoint = loadPoint.GetSerializable();
        this.key = key;
        this.charaOnPoint = charaOnPoint;
    }

    public bool IsValid()
    {
        // Does not check the load point; GetRespawnerObj tests that separately.
        return respawnerType != JG_RespawnerObjType.None && !string.IsNullOrEmpty(key);
    }

    public void UpdateRespawnerObjData(string respawnerKey, GameLoadPointDef loadPoint, string charaOnPoint)
    {
        key = respawnerKey;
        // Stores names only; a null group gives an empty, invalid load point.
        this.loadPoint = loadPoint.GetSerializable();
        this.charaOnPoint = charaOnPoint;
    }
}
