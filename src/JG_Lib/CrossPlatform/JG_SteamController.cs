using UnityEngine;

namespace JG_Lib.CrossPlatform {
    /// <summary>
    /// Declares no members; it adds nothing beyond MonoBehaviour.
    /// </summary>
    public class JG_SteamController : MonoBehaviour {

    }
}
