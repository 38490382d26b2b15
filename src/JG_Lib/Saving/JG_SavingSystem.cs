/*
 * A singleton that owns one SimpleSaver aimed at an "active slot" file and keeps cachedSlotData as
 * its in-memory copy of that slot. Data moves between SceneSavable objects and the file on
 * level-unload and level-load events, through debug keys and through the public methods; each of
 * these replaces the cache, and the saver's OnWroteVar patches it key by key. Methods aimed at
 * another slot swap saver.CompoundFileName and, if asked, put the old name and cache back
 * afterwards. Slot names are saveSlotNamePrefix followed by an index.
 */
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JG_Lib.Utility;

namespace JG_Lib.Saving
{
    public class JG_SavingSystem : Singleton<JG_SavingSystem>
    {
        /// <summary>
        /// How the saving system behaves while we are in editor
        /// <para>ResetallData, every time we stop playing in editor save files get deleted</para>
        /// <para>StayInScene, we do not delete save file on quit, and we stay in scene we open when we hit play </para>
        /// <para>AsGame_MoveToScene, in this mode, we act as if the game is running, and we clicked Continue Game, thus we move to wherever we saved last </para>
        /// </summary>
        public enum EditSaveMode { ResetAllData, StayInScene, AsGame_MoveToScene }

        #region Inspector Vars

        [Header("General Settings")]
        [SerializeField] protected KeyCode collectKey = KeyCode.C;
        [Header("General Settings")]
        [SerializeField] protected KeyCode spreadKey = KeyCode.V;


        // where to create composit file, if no string in filename, creates file name using _SaveSuffix + savesCount
        [SerializeField] protected string activeSaveFileName = "Slot_0";
        /// <summary>
        /// Example: prefix "Slot_" and index 3 give "Slot_3".
        /// </summary>
        [SerializeField] protected string saveSlotNamePrefix = "Slot_";
        /// <summary>
        /// GetAllSlotsNames yields maxSlotsCount + 1 names; 10 gives Slot_0 through Slot_10.
        /// </summary>
        [SerializeField] protected int maxSlotsCount = 10;

        [Header("Read Only")]
        [SerializeField] protected SimpleSaver saver = new SimpleSaver();

        #endregion

        #region Internal Vars

        /// <summary>
        /// Used only by the collect debug key in Update.
        /// </summary>
        [SerializeField] protected List<string> tagsToCollect = new List<string>() { "Gameplay" };

        /// <summary>
        /// Replaced whole by each collect or read result, so it can be null after a saver call;
        /// UpdateCachedDataOnWroteVar recreates it then.
        /// </summary>
        protected Dictionary<string, object> cachedSlotData = new Dictionary<string, object>();

        #endregion

        [Header("Funcs")]
        public JG_GameEventString E_onBeforeCollectAndWriteFunc;
        public JG_GameEventString E_onBeforeSpreadAndReadFunc;

        [Header("Events To call")]
        public JG_GameEventGenericData E_onRecoveredState;
        /// <summary>
        /// Raised only by CollectAndWriteData, not by the debug key or CreateSlot.
        /// </summary>
        public JG_GameEventGenericData E_onCapturedState;
        /// <summary>
        /// Raised with each deleted slot's name.
        /// </summary>
        public JG_GameEventString E_onDeleteSlot;

        [Header("Events To Listen")]
        [SerializeField] protected JG_LevelLoadedEvent beforeUnLoadedLevel;
        [SerializeField] protected JG_LevelLoadedEvent afterLoadedLevel;
        [SerializeField] protected SaveSystemPathFinderProfile saveFileObj;

        [Header("Edit Time Helper")]
        [Tooltip("How the saving system behaves while we are in editor\nResetallData, every time we stop playing in editor save files get deleted\nStayInScene, we do not delete save file on quit, and we stay in scene we open when we hit play\nAsGame_MoveToScene, in this mode, we act as if the game is running, and we clicked Continue Game, thus we move to wherever we saved last")]
        [SerializeField]EditSaveMode editSaveMode;

        /// <summary>
        /// Callers must handle null: it is returned when the saver is missing or reports itself
        /// invalid.
        /// </summary>
        public virtual SimpleSaver GetSaver => (saver == null || !saver.IsValid()) ? null : saver;

        #region CallBacks

        /// <summary>
        /// base.Awake runs first; each instance then starts on activeSaveFileName and saveFileObj,
        /// and the OnWroteVar handler keeps the cache in step with single writes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            saver = new SimpleSaver();
            saver.CompoundFileName = activeSaveFileName;
            saver.file = saveFileObj;

            saver.OnWroteVar += UpdateCachedDataOnWroteVar;

            if (beforeUnLoadedLevel)
                beforeUnLoadedLevel.Connect(BeforeUnLoadedLevel, -1000);
            if (afterLoadedLevel)
                afterLoadedLevel.Connect(OnLoadedLevel, -1000);
        }
        /// <summary>
        /// Undoes every subscription made in Awake, checking each for null the same way.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (saver != null)
                saver.OnWroteVar -= UpdateCachedDataOnWroteVar;

            if (beforeUnLoadedLevel)
                beforeUnLoadedLevel.Disconnect(BeforeUnLoadedLevel);
            if (afterLoadedLevel)
                afterLoadedLevel.Disconnect(OnLoadedLevel);
        }
        /// <summary>
        /// Collect wins if both keys are released in the same frame because of the return; neither
        /// path raises an event.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyUp(collectKey))
            {
                Debug.Log("Saving By Collect Key");
                var savablesSceneAll = GenericSavable.GetAllSavables<SceneSavable>();
                cachedSlotData = saver.CollectAndWriteData(savablesSceneAll,true, null, tagsToCollect.ToArray());
                return;
            }
            if (Input.GetKeyUp(spreadKey))
            {
                Debug.Log("Loading By Spread Key");
                var savablesSceneAll = GenericSavable.GetAllSavables<SceneSavable>();
                cachedSlotData = saver.ReadAndSpreadData(savablesSceneAll, true);
            }
        }


        /// <summary>
        /// No range check: -1 gives "Slot_-1", and indices above maxSlotsCount are not rejected.
        /// </summary>
        public string GetSlotNameByIndex(int getSlotIndex)
        {
            return saveSlotNamePrefix + getSlotIndex.ToString();
        }

        #endregion

        #region APIS

        #region Write API

        public virtual void CollectAndWriteData(List<SceneSavable> savables = null, bool includeDisabled = true, List<string> exclusionTags = null, params string[] tagsToCollect)
        {
            JG_Lib.Utility.JG_Debugger.Log($"Collecting And Writing Data ", "Saving");
            // The cache is replaced before E_onCapturedState, so listeners receive the new data.
            cachedSlotData = saver.CollectAndWriteData(savables, includeDisabled, exclusionTags, tagsToCollect);
            E_onCapturedState?.Raise(cachedSlotData);
        }
        public virtual void ReadAndSpreadData(bool includeDisabled = true, List<string> exclusionTags = null, params string[] tagsToSpread)
        {
            JG_Lib.Utility.JG_Debugger.Log($"Reading And Spreading Data ", "Saving");
            // Passing null lets the saver pick the SceneSavables; unlike the write path, no event
            // is raised.
            cachedSlotData = saver.ReadAndSpreadData<SceneSavable>(null, includeDisabled, exclusionTags, tagsToSpread);
        }
        public virtual bool DoesSaveExist(string slotName)
        {
            // The active name is swapped only for the check and then put back, so the active slot
            // does not change.
            var currSlotName = saver.CompoundFileName;
            saver.CompoundFileName = slotName;
            var exists = saver.FileExists(true);
            saver.CompoundFileName = currSlotName;
            return exists;
        }

        public bool DoesSaveExist(int slotIndex)
        {
            var slotName = GetSlotNameByIndex(slotIndex);
            return DoesSaveExist(slotName);
        }

        /// <summary>
        /// Uses GetSlotNameByIndex for the name, so it has the same lack of a range check.
        /// </summary>
        public Dictionary<string,object> CreateSlot(int slotIndex, bool restoreSlotBefore )
        {
            string slotName = GetSlotNameByIndex(slotIndex);
            return CreateSlot(slotName, restoreSlotBefore);
        }
        public virtual Dictionary<string, object> CreateSlot(string newSlotName, bool restoreSlotBefore)
        {
            // Writes the current scene into the named slot; with restoreSlotBefore false that slot
            // also becomes the active one and its data becomes the cache.
            var currFileName = saver.CompoundFileName;
            var oldCachedData = cachedSlotData;
            saver.CompoundFileName = newSlotName;
            var dataNew = saver.CollectAndWriteData<SceneSavable>(null, true);
            cachedSlotData = dataNew;
            if (restoreSlotBefore)
            {
                // Restoring both name and cache makes the call act as "save a copy elsewhere".
                saver.CompoundFileName = currFileName;
                cachedSlotData = oldCachedData;
            }
            return dataNew;
        }
        #endregion
        #region read API
        public Dictionary<string, object> ReadSlotData(int slotIndex, bool restoreSlotBefore)
        {
            string slotName = GetSlotNameByIndex(slotIndex);
            return ReadSlotData(slotName, restoreSlotBefore);
        }
        //read slot data without applying it
        public virtual Dictionary<string, object> ReadSlotData(string newSlotName, bool restoreSlotBefore)
        {
            // With restoreSlotBefore false this also switches the active slot and caches the read
            // data.
            var currFileName = saver.CompoundFileName;
            var oldCachedData = cachedSlotData;
            saver.CompoundFileName = newSlotName;
            var dataNew = saver.ReadDataFromFile();
            cachedSlotData = dataNew;
            if (restoreSlotBefore)
            {
                saver.CompoundFileName = currFileName;
                cachedSlotData = oldCachedData;
            }
            return dataNew;
        }

        #endregion

        public virtual Dictionary<string, object> GetCurrSlotData(bool returnOldCachedData)
        {
            // True gives the cache without touching disk, and it may be null; false reads the
            // active file and never returns null.
            if (returnOldCachedData)
                return cachedSlotData;
            var data = saver.ReadDataFromFile();
            if(data == null)
                data = new Dictionary<string, object>();
            return data;
        }

        #region Try Reset API

        //what saveger is gonna use to save, changes the internal saver path name
        public virtual void UpdateActiveSlotName(string newSlotName)
        {
            // Only switches files and reloads the cache; nothing is spread to the scene.
            saver.CompoundFileName = newSlotName;
            cachedSlotData = GetCurrSlotData(false);
        }
        public void UpdateActiveSlotName(int newActiveSlot)
        {
            var slotName = GetSlotNameByIndex(newActiveSlot);
            UpdateActiveSlotName(slotName);
        }
        //delete data of current active saver
        public virtual void DeleteActiveSlot()
        {
            // Does nothing when GetSaver is null; otherwise the active name stays the same while
            // the cache is emptied.
            if (GetSaver != null)
            {
                GetSaver.DeleteFile(true);
                cachedSlotData = new Dictionary<string, object>();
                E_onDeleteSlot?.Raise(saver.CompoundFileName);
            }
        }
        //delete all data in all savers
        public virtual void DeleteAllSlots()
        {
            // Goes through the shared saver instead of the SimpleSaver passed per slot, then
            // restores the active name; a slot name outside the prefix-and-index scheme is not
            // deleted.
            var currFileName = saver.CompoundFileName;
            LoopThroughAllSlots((index, slotName, s) =>
            {
                saver.CompoundFileName = (slotName);
                saver.DeleteFile(true);
                E_onDeleteSlot?.Raise(slotName);
            });
            cachedSlotData = new Dictionary<string, object>();
            saver.CompoundFileName = currFileName;
        }
        #endregion

        #region Try Retrieve Data

        public virtual List<string> GetAllSlotsNames()
        {
            var result = new List<string>();
            for (int i = 0; i < maxSlotsCount + 1; i++)
            {
                var slotName = GetSlotNameByIndex(i);
                result.Add(slotName);
            }
            return result;
        }
        //index , slotName, newSaveObj with that slotName
        public virtual void LoopThroughAllSlots(System.Action<int, string, SimpleSaver> thingToDo)
        {
            // Each call builds a new SimpleSaver per slot on saveFileObj, leaving the active saver
            // alone.
            if (thingToDo == null)
                return;
            var namesList = GetAllSlotsNames();
            for (int i = 0; i < namesList.Count; i++)
            {
                var name = namesList[i];
                thingToDo(i, name, new SimpleSaver(name, saveFileObj));
            }
        }
        //for save system
        public virtual string GetCurrSlotName()
        {
            return saver.CompoundFileName;
        }
        #endregion

        #endregion

        #region Events Received

        // spreader
        protected virtual void OnLoadedLevel(GameLoadPointDef data)
        {
            // Only game levels are spread; a null levelsGroup skips the load, unlike
            // BeforeUnLoadedLevel.
            if (data.levelsGroup == null)
                return;
            if (!data.levelsGroup.isGameLevel)
                return;

            JG_Debugger.LogImportant($"Loaded Scene {SceneManager.GetActiveScene().name} : Spread, Read And Write", "Saving");

            // Tag presets come from GameLevelIdentityInfo.instance, so that instance must exist
            // when a game level loads.
            var tagsToLoadByPreset = GameLevelIdentityInfo.instance.tagsToSaveOnLoaded;
            var tagsToExcludeByPreset = GameLevelIdentityInfo.instance.tagsToExcludeOnLoaded;

            // cachedSlotData is filled through the out parameter before E_onRecoveredState is
            // raised.
            saver.OnLoadedSpreadAndWrite<SceneSavable>(data.GetLevel().levelName, out cachedSlotData, E_onBeforeSpreadAndReadFunc, true, tagsToExcludeByPreset, tagsToLoadByPreset.ToArray()); 
            E_onRecoveredState?.Raise(cachedSlotData);
        }
        // Collecter
        protected virtual void BeforeUnLoadedLevel(GameLoadPointDef data)
        {
            // A null levelsGroup still collects here; only a group marked as not a game level is
            // skipped.
            if (data.levelsGroup != null && !data.levelsGroup.isGameLevel)
                return;
            JG_Debugger.LogImportant($"UnLoaded, Scene {SceneManager.GetActiveScene().name} : Collecting And Writing", "Saving");

            var tagsToSaveByPreset = GameLevelIdentityInfo.instance.tagsToSaveBeforeUnLoaded;
            var tagsToExcludeByPreset = GameLevelIdentityInfo.instance.tagsToExcludeBeforeUnloaded;

            // The tag presets go into BeforeUnLoadedAndWrite; the later CollectAndWriteData call
            // passes no tags of its own and raises E_onCapturedState.
            var savablesList = saver.BeforeUnLoadedAndWrite<SceneSavable>(data.GetLevel().levelName, E_onBeforeCollectAndWriteFunc,
                true, tagsToExcludeByPreset, tagsToSaveByPreset.ToArray());

            CollectAndWriteData(savablesList);
        }

        #endregion

        /// <summary>
        /// Overwrites an existing key, so the cache keeps the newest value written for each key.
        /// </summary>
        protected virtual void UpdateCachedDataOnWroteVar(string key, object val)
        {
            if (cachedSlotData == null)
                cachedSlotData = new Dictionary<string, object>();
            cachedSlotData[key] = val;
        }
    }
}
