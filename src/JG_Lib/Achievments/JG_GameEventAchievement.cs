/*
 * A game-event asset type whose payload is an achievement.
 */
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib.Achievments {
    [CreateAssetMenu(fileName = "Achievement GameEvent", menuName = "JG_Lib/Achievments/Achievment GameEvent")]
    public class JG_GameEventAchievement : JG_GameEvent<JG_Achievement> {
    }
}
