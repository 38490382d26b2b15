namespace JG_Lib.Utility.Wave
{
    /// <summary>
    /// How an enemy is brought in through EnemySpawner: enabled where it waits in the scene, woken
    /// by a function call, or spawned from a prefab.
    /// </summary>
    public enum WaveType
    {
        Enabler,
        FuncCall,
        Spawner
    }
}
