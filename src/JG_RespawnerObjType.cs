/// <summary>
/// Kinds of respawn point, with None as value 0.
/// </summary>
public enum JG_RespawnerObjType
{
    None,
    BoneFire,
    Checkpoint,
    EntryPoint
}
