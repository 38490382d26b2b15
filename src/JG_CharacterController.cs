using JG_Lib.Utility;
using UnityEngine;

/// <summary>
/// Tells which character type a character is (ICharaTypeGetter): the group controller overrider
/// reads it off its users, and S_RespawnManager off the object tagged "Player" to record the
/// character with its entry point.
/// </summary>
public class JG_CharacterController : MonoBehaviour, ICharaTypeGetter
{
    [SerializeField] CharaType charaType;

    public CharaType GetCharaType()
    {
        return charaType;
    }
}
