using JG_Lib.Utility;
using UnityEngine;

/// <summary>
/// Sits on the object tagged "Player" and tells which player type it is, so S_RespawnManager can
/// record the character with the entry point the player came in through.
/// </summary>
public class JG_Player : MonoBehaviour, ICharaTypeGetter
{
    [SerializeField] JG_PlayerType playerType;

    public CharaType GetCharaType()
    {
        return playerType;
    }
}
