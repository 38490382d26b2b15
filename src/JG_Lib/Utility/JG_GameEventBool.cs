/*
 * Bool-carrying game event that can be created from the asset menu.
 */
using UnityEngine;

namespace JG_Lib.Utility
{

    [CreateAssetMenu(fileName = "Game Event bool", menuName = "JG_Lib/Game Events/New Game Event bool")]
    public class JG_GameEventBool : JG_GameEvent<bool>
    {

    }
}
