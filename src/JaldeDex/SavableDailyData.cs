/*
 * Counts seconds per app within one day, rolling them into minutes and hours, under a date string
 * built from day, month and year.
 */
using System;
using System.Collections.Generic;

namespace JaldeDex
{
    /// <summary>
    /// One day of tracked time: the date and the time counted for each app. Stored in the database
    /// file under its date key (date_25_11_2022) and read back through Newtonsoft.
    /// </summary>
    [Serializable]
    public class SavableDailyData
    {
        public ulong day;
        public ulong month;
        public ulong year;
        public string dateAsString;

        public List<SavableAppToTimeData> appsTime = new List<SavableAppToTimeData>();

        public void SetupDate(ulong day, ulong month, ulong year)
        {
            this.day = day;
            this.month = month;
            this.year = year;
            // Keeps the key string in step with the three date fields.
            dateAsString = DateToString(day, month, year);
        }

        public static string GetTodayAsString()
        {
            return DateToString((ulong)DateTime.Now.Day, (ulong)DateTime.Now.Month, (ulong)DateTime.Now.Year);
        }

        /// <summary>
        /// Numbers are not zero-padded, so 5 March 2023 gives date_5_3_2023.
        /// </summary>
        static string DateToString(ulong day, ulong month, ulong year)
        {
            //date_25_11_2022
            return $"date_{day}_{month}_{year}";
        }

        public void AddOneSecond(string app)
        {
            // Apps are matched by exact name; an unseen name gets a new zeroed entry at the end of
            // the list.
            int index = appsTime.FindIndex(a => a.appName == app);
            if (index < 0)
            {
                appsTime.Add(new SavableAppToTimeData { appName = app });
                index = appsTime.Count - 1;
            }

            SavableAppToTimeData appTime = appsTime[index];
            // A counter at 0h 59m 59s becomes 60s, carries to 60m, then carries again to 1h 0m 0s.
            appTime.seconds++;
            if (appTime.seconds > 59)
            {
                appTime.seconds = 0;
                appTime.minutes++;
            }
            if (appTime.minutes > 59)
            {
                appTime.minutes = 0;
                appTime.hours++;
            }
            appsTime[index] = appTime;
        }

        /// <summary>
        /// The sum over all apps, carried into minutes and hours.
        /// </summary>
        public void GetTotalTime(out ulong hours, out ulong minutes, out ulong seconds)
        {
            ulong total = 0;
            foreach (SavableAppToTimeData appTime in appsTime)
            {
                total += appTime.hours * 3600 + appTime.minutes * 60 + appTime.seconds;
            }
            // Apps at 1h 2m 3s and 0h 58m 59s total 7262 seconds, split into 2h, 62 % 60 = 1m and
            // 2s.
            hours = total / 3600;
            minutes = total % 3600 / 60;
            seconds = total % 60;
        }

        public void ClearData()
        {
            // Only the app times are cleared; the date stays set.
            appsTime.Clear();
        }

        public List<SavableAppToTimeData> AppToTimeList()
        {
            // The list itself is returned, so changes made by the caller change this day's data.
            return appsTime;
        }
    }
}
