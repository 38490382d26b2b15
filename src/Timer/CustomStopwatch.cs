/*
 * Counts elapsed seconds from frame time. The owner must call Update every frame, and time only
 * accumulates between StartCustomStopwatch and StopCustomStopwatch.
 */
using UnityEngine;

namespace Timer
{
    public class CustomStopwatch
    {
        private float elapsedTimeInSeconds;
        private bool isRunning;

        public CustomStopwatch()
        {
            elapsedTimeInSeconds = 0;
            isRunning = false;
        }

        public void Update()
        {
            if (isRunning)
            {
                elapsedTimeInSeconds += Time.deltaTime;
            }
        }

        public void StartCustomStopwatch()
        {
            isRunning = true;
        }

        public void StopCustomStopwatch()
        {
            isRunning = false;
        }

        public void ResetCustomStopwatch()
        {
            elapsedTimeInSeconds = 0;
            isRunning = false;
        }

        /// <summary>
        /// Replaces the elapsed time without changing whether the stopwatch is running.
        /// </summary>
        public void LoadTimerValues(long value)
        {
            elapsedTimeInSeconds = value;
        }

        public float ElapsedTimeInSeconds
        {
            get { return elapsedTimeInSeconds; }
        }

        /// <summary>
        /// For 3725 seconds: hours is 1, minutes is (3725 % 3600 = 125) / 60 = 2, and seconds is
        /// 3725 % 60 = 5.
        /// </summary>
        public int ElapsedHours
        {
            get { return Mathf.FloorToInt(elapsedTimeInSeconds / 3600f); }
        }

        public int ElapsedMinutes
        {
            get { return Mathf.FloorToInt((elapsedTimeInSeconds % 3600f) / 60f); }
        }

        public int ElapsedSeconds
        {
            get { return Mathf.FloorToInt(elapsedTimeInSeconds % 60f); }
        }
    }
}
