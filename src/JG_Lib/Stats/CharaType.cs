/*
 * Empty ScriptableObject whose asset reference serves as a character key.
 */
using UnityEngine;

namespace JG_Lib.Stats
{
    [CreateAssetMenu(fileName = "CharacterType", menuName = "JG_Lib/Stats/CharacterType")]
    public class CharaType : ScriptableObject
    {

    }
}
