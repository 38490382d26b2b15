/*
 * Empty asset whose identity is the key that speakers and listeners compare.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AnimSpeedScalerMessage", menuName = "JG_Lib/Characters/AnimSpeedScalerMessage")]
public class JG_AnimSpeedScalerMessage : ScriptableObject
{
}
