/*
 * Int-carrying game event that can be created from the asset menu.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    [CreateAssetMenu(fileName = "Game Event Int", menuName = "JG_Lib/Game Events/New Game Event Int")]
    public class JG_GameEventInt : JG_GameEvent<int>
    {
    }

}
