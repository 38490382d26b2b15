/*
 * Empty ScriptableObject whose asset reference serves as a stat key.
 */
using UnityEngine;

namespace JG_Lib.Stats
{
    [CreateAssetMenu(fileName = "CharaStatType", menuName = "JG_Lib/Stats/CharaStatType")]
    public class CharaStatType : ScriptableObject
    {

    }
}
