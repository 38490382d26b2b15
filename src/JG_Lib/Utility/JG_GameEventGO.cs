/*
 * GameObject-carrying game event that can be created from the asset menu.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    [CreateAssetMenu(fileName = "Game Event GO", menuName = "JG_Lib/Game Events/New Game Event GO")]
    public class JG_GameEventGO : JG_GameEvent<GameObject>
    {

    }
}
