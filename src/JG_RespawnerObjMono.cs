using JG_Lib;
using JG_Lib.Saving;
using JG_Lib.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/**This is responsible of recording the respawner object, so that you can re-position the player to the data of the respawner obj 
 * upon respawning, this component is added to checkpoint, entrypoint, and bonefire
 */
//because of the gameLoadPoint spawn, we have to use a component derrived from monobehaviour
public class JG_RespawnerObjMono : MonoBehaviour
{
	public JG_RespawnerObjType t = JG_RespawnerObjType.BoneFire;
    [GameLoadPoint] public GameLoadPointDef loadPoint = new GameLoadPointDef();

	[SerializeField] private JG_PlayerType playerToUseOnPoint = default;
    [Tooltip("if there is more than one BoneFire/CheckPoint that has same name, then modify the suffix")]
	[SerializeField] private string keySuffix = "";
    /// <summary>
    /// The key joins the object name, the active scene name and the suffix, so matching names in
    /// one scene need different suffixes.
    /// </summary>
    public string GetKey()
    {
        // An empty scene path means prefab mode, and then a fixed placeholder key is returned.
        if (string.IsNullOrEmpty(gameObject.scene.path))
            return "No Key In Prefab Mode";
        else
            return this.name + "_" + SceneManager.GetActiveScene().name + "_" + keySuffix;
    }

	public string PlayerToUseOnPoint => playerToUseOnPoint? playerToUseOnPoint.name: "";

	/// <summary>
	/// Static list of enabled respawners, kept up to date by OnEnable and OnDisable.
	/// </summary>
	private static List<JG_RespawnerObjMono> respawners = new List<JG_RespawnerObjMono>();
	
	private void OnEnable()
	{
        respawners.AddToList<JG_RespawnerObjMono>(this);
	}
	
	private void OnDisable()
	{
        respawners.RemoveFromList<JG_RespawnerObjMono>(this);
	}

	public static JG_RespawnerObjMono GetObj(string key)
    {
		// Returns the first match, or null when nothing matches.
		return respawners.Find(r => r.GetKey() == key);
    }
}
