/*
 * Contract for a platform backend: Initialzie signals completion through a callback, GetState
 * exposes the status, and achievements and cloud text saves go through the same object.
 */
using UnityEngine;
using JG_Lib.Utility;
using System;

namespace JG_Lib.CrossPlatform
{
    public interface ICrossPlatformController
    {
        public CrossPlatformState GetState { get; }

        public void Initialzie(System.Action onCompleted);

        public void DeInitialize();

        public void UnlockAchievement(string achievement);

        public void LockAchievement(string achievement);

        public StringBoolKeyValuePair GetAchievementsInPlatform();

        public void SaveTextToCloud(string fileName, string txt,byte[] bytes);
    }
}
