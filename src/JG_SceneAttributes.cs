/*
 * Describes a scene by name and path, with a marker attribute for SceneDef fields and a test
 * component that uses SceneDef both with and without the marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneAttribute : PropertyAttribute
{
    public SceneAttribute()
    {
    }
}

public class SceneAttributeTester : MonoBehaviour
{
    [Scene]
    public SceneDef sceneDef;
    public SceneDef sceneDef2;
    [Scene]
    public List<SceneDef> sceneDefL = new List<SceneDef>();
}
[Serializable]
public class SceneDef
{
    public string sceneName = "";
    public string scenePath = "";

    /// <summary>
    /// Lets a SceneDef be passed where a string is expected; null gives an empty string.
    /// </summary>
    public static implicit operator string(SceneDef s)
    {
        if (s == null)
        {
            return "";
        }
        return s.sceneName;
    }
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(sceneName) || !string.IsNullOrEmpty(scenePath);
    }

    public SceneDef GetClone()
    {
        return (SceneDef)MemberwiseClone();
    }
}
