/*
 * Date component for the saving system. When state is captured, it returns a dictionary of the
 * current year, month and day as strings, each included only if its flag is set. It returns null
 * when all three flags are off. Recovery hands the stored data to GetState.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JG_Lib.Saving;

using UnityEngine.SceneManagement;

namespace Timer
{
    public class S_DayData : SceneSavable
    {
        [SerializeField] private ActiveAppDataSaver activeAppDataSaver;

        [SerializeField] private bool saveYear = true;
        [SerializeField] private bool saveMonth = true;
        [SerializeField] private bool saveDay = true;

        private const string Year = "year";
        private const string Month = "month";
        private const string Day = "day";

        public override object CaptureState()
        {
            var captureState = new Dictionary<string, string>();

            DateTime currentDate = DateTime.Now;

            if (saveYear)
            {
                captureState[Year] = currentDate.Year.ToString(); 
            }
            if (saveMonth)
            {
                captureState[Month] = currentDate.Month.ToString();
            }
            if (saveDay)
            {
                captureState[Day] = currentDate.Day.ToString();
            }

            if (captureState.Count == 0) return null;

            return captureState;
        }

        public override void RecoverState(object data)
        {
            GetState(data);
        }
    }
}
