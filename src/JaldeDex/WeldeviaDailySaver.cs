/*
 * Stores each day's tracked time in a named database file, with one entry per day keyed by
 * SavableDailyData.GetTodayAsString(). A separate file named dataBaseNameStore remembers which
 * database is active. On enable that name is read, and UpdateDB records it, opens that database,
 * loads its days and restores today's entry into TimeManager. While running, today's data is
 * written every saveEvery seconds and again on disable unless preventSavingOnDisable is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using static JG_Lib.Saving.SimpleSaver;
using JG_Lib.Saving;


namespace JaldeDex
{
    public class WeldeviaDailySaver : MonoBehaviour
    {
        [SerializeField] private TimeManager timeManager;
        public SimpleSaver todaySaver { get; private set; }

        [SerializeField] private string dbName = "DefaultDataBase";
        [SerializeField] private float saveEvery = 30;
        [SerializeField] private SaveSystemPathFinderProfile profile;

        const string activeDbNameKEY = "activeDbName";
        const string dataBaseNameStoreKEY = "dataBaseNameStore";
        public SimpleSaver dbNameSaver { get; private set; }

        private void OnEnable()
        {
            // An empty inspector value falls back to the default name, and a name read from
            // dataBaseNameStore replaces either one.
            if (dbName == "")
            {
                dbName = "DefaultDataBase";
            }
            dbNameSaver = new SimpleSaver(dataBaseNameStoreKEY, profile);
            Dictionary<string, object> data = dbNameSaver.ReadDataFromFile();
            if (data.ContainsKey(activeDbNameKEY))
            {
                dbName = JToObject<string>(data[activeDbNameKEY]);
            }
            // UpdateDB must run here because it creates todaySaver, which Update and OnDisable
            // write through.
            UpdateDB(dbName);
        }

        [HeaderAttribute("ReadOnly")]
        [SerializeField] private float timePassed;

        private Dictionary<string, object> dataInDB = new Dictionary<string, object>();
        private List<SavableDailyData> allDaysInDB = new List<SavableDailyData>();

        void Update()
        {
            // Unlike the settings saver, this autosave does not check preventSavingOnDisable,
            // which only affects OnDisable.
            if (timePassed > saveEvery)
            {
                SaveTodayDataToDB();
                timePassed = 0;
                return;
            }
            timePassed += Time.deltaTime;
        }

        public bool preventSavingOnDisable = false;
        private void OnDisable()
        {
            if (preventSavingOnDisable)
            {
                return;
            }
            try
            {
                SaveTodayDataToDB();
            }
            catch (System.Exception e)
            {
                Debug.LogWarning($"Daily Saver CRASHED OnDisable/Quit {e.Message}");
            }
        }

        public void SaveTodayDataToDB()
        {
            // TimeManager is asked to refresh its daily data before it is read. Only today's key
            // is then replaced, and the whole dictionary, every other day included, is written
            // back.
            timeManager.TryRefreshDailyData();
            SavableDailyData data = timeManager.GetDailyData();

            dataInDB[SavableDailyData.GetTodayAsString()] = data;
            todaySaver.WriteDataToFile(dataInDB);
        }

        public void UpdateDB(string newDBName)
        {
            Dictionary<string, object> newDict = new Dictionary<string, object>
            {
                { activeDbNameKEY, newDBName }
            };
            // The name file is overwritten with a single entry, so it holds only the latest active
            // name.
            dbNameSaver.WriteDataToFile(newDict);

            dbName = newDBName;
            todaySaver = new SimpleSaver(dbName, profile);
            // Loading replaces the in-memory days of the previous database. If the new file has no
            // entry for today, TimeManager keeps its current daily data.
            LoadDataFromDB();
        }

        public void LoadDataFromDB()
        {
            dataInDB = todaySaver.ReadDataFromFile();
            // allDaysInDB is rebuilt only here. SaveTodayDataToDB changes dataInDB but not this
            // list, so the list shows the days as they were last loaded.
            allDaysInDB = new List<SavableDailyData>();
            foreach (var item in dataInDB.Values)
            {
                SavableDailyData sDaysData = JToObject<SavableDailyData>(item);
                allDaysInDB.Add(sDaysData);
            }

            if (dataInDB.ContainsKey(SavableDailyData.GetTodayAsString()))
            {
                SavableDailyData data = JToObject<SavableDailyData>(dataInDB[SavableDailyData.GetTodayAsString()]);
                timeManager.SetDailyData(data);
            }
        }


        public List<SavableDailyData> GetAllSavedDaysInDB()
        {
            // Returns the list object itself, so callers see whatever the next load puts in place
            // only if they call this again.
            return allDaysInDB;
        }

        public string GetDatabaseFileName()
        {
            return dbName;
        }
    }
}
