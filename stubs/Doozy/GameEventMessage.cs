// Stand-in for Doozy UI's game events (Doozy.Engine.GameEventMessage): SendEvent(name) delivers a
// message to every listener registered on the static Received event (the host, tests, or game
// wiring stand where a Doozy graph or GameEventListener would listen). Engine.Reset drops the
// listeners.
using System;
using UnityEngine;

namespace Doozy.Engine
{
    public class GameEventMessage
    {
        static GameEventMessage() => UnityEngine.Engine.ResetHooks += () => Received = null;

        /// <summary>Raised for every event sent.</summary>
        public static event Action<GameEventMessage> Received;

        public string EventName { get; }

        public GameEventMessage(string eventName) { EventName = eventName ?? ""; }

        public static void SendEvent(string eventName)
        {
            var message = new GameEventMessage(eventName);
            Received?.Invoke(message);
        }
    }
}

namespace Doozy.Engine.Utils
{
    // The namespace that the vendor file Vendor/Engine/DoozyObject.cs imports; src uses none of
    // its members, so it holds nothing public.
    internal static class UtilsNamespace { }
}
