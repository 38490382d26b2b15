using System;
using Doozy.Engine.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Doozy.Engine
{
    /// Language
    public enum Language
    {
        /// <summary>
        /// Unknown is 0 in both Language and Module, so an unset field reads Unknown rather than a
        /// real choice.
        /// </summary>
        Unknown,
        English
    }

    /// Module
    public enum Module
    {
        Unknown,
        Nody,
        Touchy,
        Soundy,
        UI
    }

    /// RangedFloat;
    [Serializable]
    public struct RangedFloat
    {
        public float MinValue;       //the lower limit of the range
        public float MaxValue;       //the higher limit of the range
    }

    /// SetupMode
    public enum SetupMode
    {
        Basic,
        Touch,
        Mouse,
        Controller,
        VR,
        Advanced
    }

    /// SystemGameEvent;
    public enum SystemGameEvent
    {
        ActivateLoadedScenes,
        ApplicationQuit,
        Back
    }
}
