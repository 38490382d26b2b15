/*
 * Serializable record of time spent in one named application, split into hours, minutes and
 * seconds.
 */
using JaldeDex;
using System;

[Serializable]
public struct SavableAppToTimeData
{
    public string appName;
    public ulong hours;
    public ulong minutes;
    public ulong seconds;
}
