/*
 * Asset holding a default scene definition, marked with the Scene attribute.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SceneCreatorData", menuName = "JG_Lib/Create Level/SceneCreatorData")]
public class JG_SceneCreatorData : ScriptableObject
{
    [Scene]
    public SceneDef defScene = new SceneDef();
}
