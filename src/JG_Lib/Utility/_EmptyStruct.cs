namespace JG_Lib.Utility
{
    /// <summary>
    /// The payload of a JG_GameEvent that carries no data.
    /// </summary>
    [System.Serializable]
    public struct _EmptyStruct { }
}
