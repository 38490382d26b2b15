/*
 * Asset pairing control settings for entering and leaving. Both default to Activity mode, turning
 * thinking off on enter and back on on exit.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "JG_Lib/Data Storage/SO_Variables/Var_AIGeneralControl", fileName = "Var_AIGeneralControl")]
public class Var_AIGeneralControlPair : ScriptableObject
{
	public AIGeneralControl onEntered = new AIGeneralControl() { activity = false };
	public AIGeneralControl onExitted = new AIGeneralControl() { activity = true };
}
