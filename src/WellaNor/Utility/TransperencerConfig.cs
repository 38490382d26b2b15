/*
 * Holds three fade values in an asset made from the editor menu, with defaults 0.3, 0.5 and 0.25.
 */
using UnityEngine;

namespace WellaNor.Utility {
[CreateAssetMenu(fileName = "Transperencer Config", menuName = "WellaNor/Others/Transperencer Config")]
public class TransperencerConfig : ScriptableObject
{
    public float fadeToInvisAmount = 0.3f;
    public float fadeToInvisTime = 0.5f;
    public float fadeToViewTime = 0.25f;
}
}
