using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib.Saving
{

[Serializable]
///We write Vars to save files
///Files exist in persistentDataPath
///
///we use this system to pass variables that we must persist between scenes(objects being destroyed)
public class SimpleSaver
{

    #region Pub Static
    /// <summary>
    /// Reads a var of type T, from a file, FileName+_Savinf to the dir persistant_data_dir,
    /// if there is no flie, or no var, will return defVal
    /// </summary>
    public static T S_ReadVar_T<T>(string fileName, string key, object defVal, SaveSystemPathFinderProfile pathFinder = null)
    {
        // A missing or unreadable file is assumed to come back as an empty dictionary, so that
        // defVal is returned.
        var mainObjectAsdictionary = S_ReadDataFromFile(fileName, pathFinder);
        if (!mainObjectAsdictionary.ContainsKey(key))
            return (T)defVal;
        return JToObject<T>(mainObjectAsdictionary[key]);
    }
    public  static bool S_WriteVar(string fileName, string key, object val, SaveSystemPathFinderProfile pathFinder = null)
    {
        // Reads the whole file, changes one key and rewrites the whole file, so other keys are
        // kept, but each write costs a full read and write.
        var mainObjAsDic = S_ReadDataFromFile(fileName, pathFinder);
        mainObjAsDic[key] =  val;
        WriteOperationResult d;
        return FileSaver.WriteDataToFileObj(fileName, mainObjAsDic, getFile(pathFinder), out d);
    }
    #endregion Pub Static

    #region Priv Static

    public static ReadOperationResult S_ReadDataFromFileAsOperation(string fileName, SaveSystemPathFinderProfile pathFinder)
    {
        var file = getFile(pathFinder);
        return FileSaver.ReadFileObj(fileName, file);

    }

    public static Dictionary<string, object> S_ReadDataFromFile(string fileName, SaveSystemPathFinderProfile pathFinder)
    {
        var file = getFile(pathFinder);

        return FileSaver.ReadFileObj(fileName, file).GetData();
    }
    public static void S_DeleteFile(string fileName, SaveSystemPathFinderProfile pathFinder, bool includeBackups = true)
    {
        FileSaver.DeleteFile(fileName, getFile(pathFinder), includeBackups);
    }


    #endregion Priv Static


    #region version 2


    //////////////////Public
    string fileName = "";
    string subDir = "";
    SaveSystemPathFinderProfile m_file;
    public static SaveSystemPathFinderProfile defFile => SaveSystemPathFinderProfile.defFile;

    public event Action<string, object> OnWroteVar;

    //if var is null then we will use def file;
    public SaveSystemPathFinderProfile file { get { if (m_file == null) return defFile; return m_file; } set { m_file = value; } }
    public string CompoundFileName
    {
        get
        {
            if (!string.IsNullOrEmpty(SubDir))
                return Path.Combine(SubDir, fileName);
            return fileName;
        }
        set 
        {
            //get path, 
            string trueFilePath = value;
            //get sub dir bit forbegened
            SubDir = Path.GetDirectoryName(trueFilePath);

            fileName = Path.GetFileName(trueFilePath);

            //sometimes in the files name there comes the extention, ensure we remove it 
            if (file != null && fileName.Contains(file.GetExtention))
            {
                fileName = fileName.Replace(file.GetExtention, "");
            }
        }
    }

    ////////////!Public

    public string SubDir { get => subDir; private set => subDir = value; }


    /// <summary>
    /// construct with full file path
    /// </summary>
    public SimpleSaver(string compoundFileName, SaveSystemPathFinderProfile profile)
    {
        // The profile is set first, because the setter reads file to strip its extension.
        file = profile;
        CompoundFileName = compoundFileName;
    }

    public SimpleSaver()
    {
    }

    public bool IsValid()
    {
        if (string.IsNullOrEmpty(CompoundFileName)) return false;
        // Always false when no default asset can be found in Resources.
        if (file == null) return false;
        return true;
    }

    public DataValidity ValidateData()
    {
        ReadOperationResult rdData;
        var r = FileSaver.ValidateFileObj(CompoundFileName, file, true, out rdData);
        return r;
    }

    public DataValidity ValidateData(out ReadOperationResult data)
    {
        var r = FileSaver.ValidateFileObj(CompoundFileName, file, true, out data);
        return r;
    }
    /// <summary>
    /// reads all data sets in persistant data path, gets in their properties write so that it matches the scene tags given.
    /// normaly called from targed savable (savable object in scene, that has the device to save the scene)
    /// should be forward called to onSceneLoaded events
    /// </summary>
    /// <param name="loadedScene"> the scene that we own</param>
    /// <param name="onloadedTags">in these tags, in their properties(onLoaded/onDestroyed) we look for matching loadedScene </param>
    /// <returns></returns>
    public List<T> OnLoadedSpreadAndWrite<T>(string loadedScene,out Dictionary<string, object> data, JG_GameEventString onBeforeReadAndSpread, bool includeDisabled, List<string> exclusionTags, params string[] onLoadedTags) where T : GenericSavable
    {
        var savables = GenericSavable.GetAllSavables<T>(includeDisabled);
        foreach (var item in savables) item.OnBeforeReadAndSpread(loadedScene);
        onBeforeReadAndSpread?.Raise(loadedScene);
        // Recovers the saved state first and then writes the current state straight back to the
        // file, so the file also holds values for objects that had no saved entry.
        data = ReadAndSpreadData(savables, includeDisabled, exclusionTags, onLoadedTags);
        // This overwrites the data read on the line above, so the caller receives the written
        // data.
        data = CollectAndWriteData(savables, includeDisabled, exclusionTags, onLoadedTags);
        return savables;
    }

    /// <summary>
    /// Notifies the savables that the scene is about to be unloaded
    /// </summary>
    /// <param name="sceneToUnload"></param>
    /// <param name="beforeUnLoadedTags"></param>
    public List<T> BeforeUnLoadedAndWrite<T>(string sceneToUnload, JG_GameEventString onBeforeCollectAndWrite, bool includeDisabled, List<string> exclusionTags, params string[] beforeUnLoadedTags) where T : GenericSavable
    {
        var savables = GenericSavable.GetAllSavables<T>(includeDisabled);
        // Only notifies the savables, and nothing is written here.
        foreach (var item in savables) item.OnBeforeCollectAndWrite(sceneToUnload);
        onBeforeCollectAndWrite?.Raise(sceneToUnload);
        return savables;
    }

    /// <summary>
    /// Captures The State of the Savables If Not Perviously Saved.
    /// Saves To DataPath. 
    ///
    /// This isn't used with scene loading,
    /// Should be triggered if you want to write to save later on
    /// such as Global conditions.
    /// 
    /// </summary>
    //We Collect Data In Scene, inclusionTags, exclusionTags used to invoke Savers
    public Dictionary<string, object> CollectAndWriteData<T>(List<T> savables = null, bool includeDisabled = true, List<string> exclusionsTags = null, params string[] inclusionTags) where T : GenericSavable
    {
        // Starts from the existing file contents, so keys from savables that are not collected
        // this time are kept.
        var data = ReadDataFromFile();

        JG_Debugger.Log("Spreading Data Of Inclusion Tags : " + inclusionTags.GetString() + " with exclusion tags "+
            exclusionsTags.GetString(),"Saving");

        savables = CollectData(ref data,savables, includeDisabled, exclusionsTags, inclusionTags);

        WriteDataToFile(data);
        return data;
    }   
    /// <summary>
    /// Lower Lvl Method, 
    /// </summary>
    /// <typeparam name="T"> Type of the Savable ,can be root objects or direct savables, we scan root objects with the savable component for tags</typeparam>
    /// <param name="savables"> put a list if not null from where scanning will take place, otherwise the static all savables will be used in the scene</param>
    /// <param name="includeDisabled"> top level objects(with savables in the scene) included</param>
    /// <param name="exclusionTags">if null or (empty has all all, any), no exclusion tags are on, otherwise any savable that has these tags included is going to be forsaken</param>
    /// <param name="collectibleTags">tags on the root savables(savables in the scene) that will be used for collecting</param>
    /// <returns>return all scanned savables</returns>
    public List<T> CollectData<T>(ref Dictionary<string, object> toDataStore, List<T> savables, bool includeDisabled = true, List<string> exclusionTags = null, params string[] collectibleTags) where T : GenericSavable
    {
        // When no list is passed, the scene is searched and the results are sorted by priority.
        if (savables == null)
            savables = GenericSavable.GetAllSavables<T>(includeDisabled);
        FilterSavablesByTags(ref savables, exclusionTags, collectibleTags);

        //spread the included savables data, including their children
        foreach (var item in savables)
        {
            GenericSavable savable = item;
            //recoverState
            CaptureStateRecursive(savable, ref toDataStore, exclusionTags, collectibleTags);
        }
        return savables;
    }

    //already provided with valid collection of tags, uses collection of tags to filter exclusion tags object with collection tags only
    //we are not responsible for checking if main is valid or not, past method should check this for us, so that we don't receive null main here.
    void CaptureStateRecursive(GenericSavable main, ref Dictionary<string, object> dataStore, List<string> exclusionTags, string[] inclusionTags)
    {
        //if object is destroyed
        if (main == null) return;
        //if object is active/excluded
        if (main.DontSave) return;

        //process data
        main.DirectCaptureState(ref dataStore);
        // Both DirectCaptureState and CaptureState can write into dataStore, and a null from
        // CaptureState leaves the existing entry under this key unchanged.
        var objDataStruct = main.CaptureState();
        if (objDataStruct != null) dataStore[main.GetKey()] = objDataStruct;

        var passedOn = main.CaptureStateRecursive();

        // Children go through the same tag filter as the roots, so a child with no matching tags
        // is skipped even when its parent is saved.
        FilterSavablesByTags(ref passedOn, exclusionTags, inclusionTags);

        foreach (var item in passedOn)
        {
            CaptureStateRecursive(item, ref dataStore, exclusionTags, inclusionTags);
        }
    }

    public Dictionary<string, object> ReadAndSpreadData<T>(List<T> savables = null, bool includeDisabled = true, List<string> exclusionsTags = null, params string[] inclusionTags) where T : GenericSavable
    {
        // Get file path
        var data = ReadDataFromFile();
        JG_Debugger.Log("Spreading Data Of Inclusion Tags : " + inclusionTags.GetString() +
            " with exclusion tags " + exclusionsTags.GetString(), "Saving");

        //spread the included savables data, including their children
        SpreadDataRecursively( data, savables, includeDisabled, exclusionsTags, inclusionTags);

        //completed
        return data;
    }
    //we don't care of name we care about if we have multiple entries in the TriggerEvent that equal to loadedScene 
    public void SpreadDataRecursively<T>(Dictionary<string,object> data, List<T> savables = null, bool includeDisabled = true, List<string> exclusionTags = null, params string[] tagsToSpread) where T : GenericSavable
    {
        //process root savables
        //if given null or empty savables, then we will search for them in scene automatically
        if (savables == null)
            savables = GenericSavable.GetAllSavables<T>(includeDisabled);
        FilterSavablesByTags(ref savables, exclusionTags, tagsToSpread);

        //spread the included savables data, including their children
        foreach (var item in savables)
        {
            GenericSavable savable = item;
            //recoverState
            RecoverStateRecursive(savables, savable, data, exclusionTags, tagsToSpread);
        }
    }

    //already provided with valid collection of tags, uses collection of tags to filter exclusion tags object with collection tags only
    //we are not responsible for checking if main is valid or not, past method should check this for us, so that we don't receive null main here.
    void RecoverStateRecursive<T>(List<T> oriList, GenericSavable main, Dictionary<string, object> data, List<string> exclusionTags, string[] tagsToInclude) where T : GenericSavable
    {
        //if object is destroyed
        if (main == null) return;
        //if object is active/excluded
        if (main.DontSave) return;

        //process data
        main.DirectRecoverState(data);
        // DirectRecoverState has already run before this key check.
        if (string.IsNullOrEmpty(main.GetKey()))
        {
            JG_Debugger.LogError(main + " : Has An Empty Key, Investigate ", main);
            return;

        }
        //if not contains return
        if (!data.ContainsKey(main.GetKey())) return;
        
        var objectDataAsDic = data[main.GetKey()];

        main.RecoverState(objectDataAsDic);


        // Children are found from the parent's own saved entry, but they recover from the whole
        // data set under their own keys.
        var passedOn = main.RecoverStateRecursive(data[main.GetKey()]);

        //filter out the passed on with tags
        FilterSavablesByTags(ref passedOn, exclusionTags, tagsToInclude);

        foreach (var item in passedOn)
        {
            RecoverStateRecursive(oriList, item, data, exclusionTags, tagsToInclude);
        }
    }


    public bool HasVar(string key) => ReadDataFromFile().ContainsKey(key);
    public bool HasVar<T>(string key, out T t)
    {
        var readData = ReadDataFromFile();
        t = default(T);
        var r = readData.ContainsKey(key);
        // The saved value is converted to T. When the key is missing, t stays at default(T).
        if (r) t = JToObject<T>(readData[key]);
        return r;
    }


    public T ReadVar_T<T>(string key)
    {
        return S_ReadVar_T<T>(CompoundFileName, key, default(T), file);
    }

    public T ReadVar_T<T>(string key, T defVal)
    {
        return S_ReadVar_T<T>(CompoundFileName, key, defVal, file);
    }
    public void WriteVar(string key, object val)
    {
        S_WriteVar(CompoundFileName, key, val, file);
        // Raised after every write, even when the write reports a failure.
        OnWroteVar?.Invoke(key,val);
    }
    public void DeleteFile(bool includeBackups = true)
    {
        S_DeleteFile(CompoundFileName, file, includeBackups);
    }
    public string GetFilePath() => file.GetFilePath(CompoundFileName);
    public void DeleteAllInDir(string subDir)
    {
        string dirPath = file.GetSubDirPath(subDir);
        try
        {
            // Deletes the whole folder recursively. When subDir is empty, this is the main storage
            // root.
            Directory.Delete(dirPath, true);
            JG_Debugger.LogImportant("Deleted All data :: " + dirPath + " :: " + CompoundFileName);
        }
        catch (Exception e)
        {
            JG_Debugger.LogWarning("Failed to delete directory " + dirPath + " with error " + e.Message);
        }
    }

    public List<string> GetAllFilesInDir(string subDir) => file.GetAllFilesNamesInDir(subDir).ToList();
    public bool FileExists(bool checkValidity)
    {
        return FileSaver.FileExistsAndIsFilled(CompoundFileName, file, checkValidity);
    }

    public void WriteDataToFile(Dictionary<string, object> data)
    {
        WriteOperationResult e;
        FileSaver.WriteDataToFileObj(CompoundFileName, data, file, out e);
    }
    /// <summary>
    /// normal filtration, read final data from file with the old status
    /// </summary>
    public Dictionary<string, object> ReadDataFromFile()
    {
        return S_ReadDataFromFile(CompoundFileName, file);
    }

    public ReadOperationResult ReadDataFromFileAsOperation()
    {
        return S_ReadDataFromFileAsOperation(CompoundFileName, file);
    }


    /// <summary>
    /// NOTE : Takes note in the getting of references to unity objects(internal reference will be lost)
    /// </summary>
    public static T JToObject<T>(object v) => FileSaver.JToObject<T>(v);
    #endregion
    #region Filtration
    //!!!!!!!!helpers for filtration!!!!!
    private static SaveSystemPathFinderProfile getFile(SaveSystemPathFinderProfile filePath)
    {
        if (filePath == null) return defFile;
        return filePath;
    }
    private static void FilterSavablesByTags<T>(ref List<T> savables, List<string> exclusionTagsA, string[] inclusionTagsA) where T : GenericSavable
    {
        //make sure we don't have null exclusion or inclusion
        if (exclusionTagsA == null) exclusionTagsA = new List<string>();
        // With no inclusion tags, "all" is added, so by default nothing is filtered out by
        // inclusion.
        if (inclusionTagsA == null || inclusionTagsA.Length == 0) inclusionTagsA = new string[] { "Gameplay", "All" };

        //lower cases
        var inclusionTags = inclusionTagsA.ToList().ConvertAll(c => c.ToLower());


        //Note we have to duplicate because we are not sure if the GetSavableTagsLowered is working, we always lower it passed on the
        //method will not include excluded tags due to redoundancy of programs i.e -> for extensibility reasons which we don't have to care about
        //atm since its already one then.
        var excludedTags = exclusionTagsA.DuplicateList().ConvertAll(c => c.ToLower());


        //flags for if we use all and any with tags
        bool hasAllOrAny = inclusionTags.Contains("all") || inclusionTags.Contains("any");
        bool excludesAnyOrAll = excludedTags.Contains("all") || excludedTags.Contains("any");


        // A savable is kept if at least one of its tags is included and that same tag is not
        // excluded. Excluding "all" or "any" removes every savable, and a savable with no tags is
        // never kept.
        savables = savables.FindAll(s =>
            //if a condition applies.
            s.GetSavableTagsLowered().Any(savableTag =>
                //if exclusion tags = any {all, Any} then we
                excludesAnyOrAll ? false :
               // no all or any, and contains tag in tag lis
                (hasAllOrAny || inclusionTags.Contains(savableTag)) &&
               //and not has a removed tag
               !excludedTags.Contains(savableTag)
               )
           );
    }
    #endregion
}
}
