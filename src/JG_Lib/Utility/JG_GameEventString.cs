/*
 * String-carrying game event that can be created from the asset menu.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    [CreateAssetMenu(fileName = "Game Event String", menuName = "JG_Lib/Game Events/New Game Event String")]
    public class JG_GameEventString : JG_GameEvent<string>
    {

    }
}
