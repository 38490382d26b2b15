/*
 * Serializable pairs binding a UnityEvent to a string list or to one string.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using System;

[Serializable] public struct StringUnityEventPair
{
    public List<string> e;
    public UnityEvent u;
}

[Serializable]  public struct StringUnityEventPairSimple
{
    public string e;
    public UnityEvent u;
}
