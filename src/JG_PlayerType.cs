/*
 * Asset type created from the editor menu that describes a playable character: its prefab and
 * whether it counts as a combat player. The static helpers load these assets from the PlayerTypes
 * Resources folder.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "JG_PlayerType", menuName = "LDE/Player/JG_PlayerType")]
public class JG_PlayerType : CharaType
{
    public static List<JG_PlayerType> LoadAllPlayers()
    {
        var ret = Resources.LoadAll<JG_PlayerType>(playerTypesDir).ToList();
        return ret;
    }

    public static JG_PlayerType LoadPlayer(string p)
    {
        if (string.IsNullOrEmpty(p)) return null;
        // Loads Resources/PlayerTypes/<p>; an empty or null name returns null without calling
        // Resources.
        return Resources.Load<JG_PlayerType>(playerTypesDir + "/" + p);
    }

    public const string playerTypesDir = "PlayerTypes";
    public GameObject prefab = default;

    //when opening the pause menu, only put the combat players in the list
    public bool isCombatPlayer = false;

    /// <summary>
    /// Holds a runtime instance and is kept out of the saved asset.
    /// </summary>
    [System.NonSerialized] public GameObject inst = default;

}
