/*
 * Forwards each of two string game events to its own inspector UnityEvent, passing the scene name
 * through. It connects in Awake and disconnects in OnDestroy, so both listened events must be
 * assigned before Awake.
 */
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Events;

public class JG_OnLevelLoadedEventListener : MonoBehaviour
{
    [HeaderAttribute("Events To Listen To")]
    [SerializeField]
    JG_GameEventString afterLoadedPlayableLevel;
    [SerializeField]
    JG_GameEventString afterLoadedUnPlayableLevel;
    [HeaderAttribute("Events To Play")]
    [SerializeField]
    UnityStringEvent u_afterLoadedPlayableLevel;
    [SerializeField]
    UnityStringEvent u_afterLoadedUnPlayableLevel;

    void Awake()
    {
        afterLoadedPlayableLevel.Connect(OnLoadedPlayableLevel);
        afterLoadedUnPlayableLevel.Connect(OnLoadedUnPlayableLevel);
    }

    void OnDestroy()
    {
        afterLoadedPlayableLevel.Disconnect(OnLoadedPlayableLevel);
        afterLoadedUnPlayableLevel.Disconnect(OnLoadedUnPlayableLevel);
    }

    void OnLoadedPlayableLevel(string sceneName)
    {
        u_afterLoadedPlayableLevel.Invoke(sceneName);
    }

    void OnLoadedUnPlayableLevel(string sceneName)
    {
        u_afterLoadedUnPlayableLevel.Invoke(sceneName);
    }
}
