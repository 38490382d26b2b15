/*
 * Shows the death screen when onPlayerDied fires and offers respawn options. The handler sends the
 * DeathScreen UI event and shows the bonfire and checkpoint buttons only when JG_RespawnManager
 * has a stored respawner of that type. It then raises a pause request. The public methods log and
 * ask the respawn manager to respawn at the entry point, the checkpoint or the bonfire.
 */
using JG_Lib.Characters;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.UI;

public class JG_RespawnDisplayController : MonoBehaviour
{
    [SerializeField] private JG_GameEvent onPlayerDied = default;
    [SerializeField] private GameObject boneFireUI , checkpointUI;
    [SerializeField] private JG_GameEvent E_RequestPauseGame = default;

    public const string SimpleDeathEvent = "SimpleDeath";
    public const string DeathWithAmericaEvent = "DeathWithAmerica";

	public const string DeathScreenEvent = "DeathScreen";

	/// <summary>
	/// The handler is connected for the component's whole lifetime and disconnected in OnDestroy.
	/// </summary>
	private void Awake()
    {
        onPlayerDied.Connect(OnPlayerDied);
    }

    private void OnDestroy()
    {
        onPlayerDied.Disconnect(OnPlayerDied);
    }

	/// <summary>
	/// The payload is an empty struct; only the fact that the event fired matters.
	/// </summary>
	private void OnPlayerDied(_EmptyStruct s)
    {
		Doozy.Engine.GameEventMessage.SendEvent(DeathScreenEvent);

		// Each option's UI is shown only when the manager returns a non-null respawner of that
		// type, so with no bonfire stored the bonfire button stays hidden.
		bool isThereStoredBoneFire = JG_RespawnManager.instance.GetRespawnerObj(JG_RespawnerObjType.BoneFire) != null;
		boneFireUI.SetActive(isThereStoredBoneFire);

		bool isThereStoredCheckpoint = JG_RespawnManager.instance.GetRespawnerObj(JG_RespawnerObjType.Checkpoint) != null;
		checkpointUI.SetActive(isThereStoredCheckpoint);

		//pause the game
		E_RequestPauseGame?.Raise();
    }
    public void RespawnAtLastEntryPoint() 
    {
        JG_Debugger.LogImportant("Started Respawning Using Entry Point", this.gameObject , "Respawner" , JG_Debugger._DebugLevel.Info);
        // All three respawn methods pass true as the second argument.
        JG_RespawnManager.instance.RequestRespawnBy(JG_RespawnerObjType.EntryPoint, true);
    }

    public void OnRespawnAtCheckPoint()
    {
        JG_Debugger.LogImportant("Started Respawning Using CheckPoint", this.gameObject , "Respawner", JG_Debugger._DebugLevel.Info);
        JG_RespawnManager.instance.RequestRespawnBy(JG_RespawnerObjType.Checkpoint, true);

	}

	public void OnRespawnAtBoneFire()
	{
		JG_Debugger.LogImportant("started Respawning using the Bonefire method", this.gameObject , "Respawner" , JG_Debugger._DebugLevel.Info);

		JG_RespawnManager.instance.RequestRespawnBy(JG_RespawnerObjType.BoneFire , true);
	}

}
