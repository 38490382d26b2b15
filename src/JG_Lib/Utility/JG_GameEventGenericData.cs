/*
 * Declares a game-event asset whose payload is a string-keyed dictionary of objects, creatable
 * from the asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Utility{
    [CreateAssetMenu(fileName = "Data Game Event", menuName = "JG_Lib/Game Events/Data Game Event")]
    public class JG_GameEventGenericData : JG_GameEvent<Dictionary<string,object>> { }
}
