using UnityEngine;


namespace JG_Lib.Utility
{
    /// <summary>
    ///   a custom container available as small as possible data to use either on mono or any data object
    /// </summary>
    [CreateAssetMenu(fileName = "CharaType", menuName = "JG_Lib/Characters/CharaType")]
    public class CharaType : ScriptableObject
    {
    }
}
