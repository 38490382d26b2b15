/*
 * Keeps elapsed time serializable: finished runs accumulate in the serialized tick count, while
 * the unserialized inner Stopwatch only measures the current run.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[Serializable]
public class SerializableStopwatch
{
    [SerializeField] private long elapsedTicks;
    [SerializeField] private bool isRunning;

    private Stopwatch stopwatch;

    public SerializableStopwatch()
    {
        stopwatch = new Stopwatch();
    }

    public void Start()
    {
        stopwatch.Start();
        isRunning = true;
    }

    public void Stop()
    {
        stopwatch.Stop();
        // Folds the current run into the total, then resets the inner watch so the next Start
        // counts only new time; runs of 2 s and 3 s give 5 s.
        elapsedTicks += stopwatch.Elapsed.Ticks;
        stopwatch.Reset();
        isRunning = false;
    }

    public void Reset()
    {
        stopwatch.Reset();
        elapsedTicks = 0;
        isRunning = false;
    }

    public TimeSpan Elapsed
    {
        get
        {
            // Adds the live run only while running.
            return TimeSpan.FromTicks(elapsedTicks + (isRunning ? stopwatch.Elapsed.Ticks : 0));
        }
    }
}
