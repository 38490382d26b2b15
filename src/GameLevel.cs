using System;
using UnityEngine;

[Serializable]
public struct GameLevel
{
    public LevelEntryPointType firstEntryPoint;
    [Scene]
    public SceneDef scene;
    [TooltipAttribute("Optional Field, Some Description about the location")]
    [SerializeField]
    string description;

    /// <summary>
    /// The scene name is the level name, but looks like here it's called a location
    /// </summary>
    public string levelName
    {
        get
        {
            // Unassigned scenes give an empty name, which makes IsValid false.
            if (scene == null)
            {
                return "";
            }
            return scene.sceneName;
        }
    }

    public GameLevel(LevelEntryPointType firstEntryPoint, SceneDef scene, string description)
    {
        this.firstEntryPoint = firstEntryPoint;
        this.scene = scene;
        this.description = description;
    }

    /// <summary>
    /// Also the "not found" test, since List.Find returns a default struct with no scene.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(levelName);
    }
}
