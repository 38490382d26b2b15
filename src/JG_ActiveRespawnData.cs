/*
 * Holds the respawn in progress: the requested respawner type and its load point, set by
 * JG_RespawnManager before loading and cleared once state is recovered.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Active Respawn Data", menuName = "LDE/ActiveRespawnData")]
public class JG_ActiveRespawnData : ScriptableObject
{
    [HeaderAttribute("Read Only")]
    public JG_RespawnerObjType targetRespawnType;

    public SerializableGameLoadPointDef loadPoint = new SerializableGameLoadPointDef();

    public void ClearData()
    {
        targetRespawnType = JG_RespawnerObjType.None;
        loadPoint = new SerializableGameLoadPointDef();
    }

}
