/*
 * Game event asset that broadcasts a GameLoadPointDef; the sample field holds inspector-editable
 * example data.
 */
using JG_Lib.Utility;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelLoadedEvent", menuName = "JG_Lib/Game Events/LevelLoadedEvent")]
public class JG_LevelLoadedEvent : JG_GameEvent<GameLoadPointDef>
{
    [GameLoadPointAttribute]
    public GameLoadPointDef sampleInspectorData = new GameLoadPointDef();
}
