/*
 * Settings asset that turns a save name into file paths under the persistent or streaming-assets
 * folder and lists the saves there. A default profile is loaded from Resources and cached
 * statically.
 */
using System.IO;
using UnityEngine;

namespace JG_Lib.Saving
{

[CreateAssetMenu(menuName = "JG_Lib/Data Storage/SaveSystemPathFinderProfile", fileName = "SaveSystemPathFinderProfile")]
public class SaveSystemPathFinderProfile : ScriptableObject
{

    static SaveSystemPathFinderProfile m_defFile;
    public enum PathToUse { PersistantDataPath, StreamingAssetsDataPath }
    [SerializeField] WritableDataType writeMode;
    /// <summary>
    /// Range only limits the inspector slider; callers read the value through GetMaxBackupsCount.
    /// </summary>
    [Range(1, 15), SerializeField] int maxBackupsCount = 5;
    [SerializeField] string extention = ".sav";
    [SerializeField] string backupExtention = ".bak";
    [SerializeField] bool usesStreams;
    public PathToUse pathToUse;

    public static SaveSystemPathFinderProfile defFile
    {
        get
        {
            // Resources.Load yields null when no asset of this name is in a Resources folder, and
            // the load is then retried on every access.
            if (m_defFile == null) m_defFile = Resources.Load<SaveSystemPathFinderProfile>("SaveSystemPathFinderProfile");
            return m_defFile;
        }

    }
    #region Pub
    public int GetMaxBackupsCount => maxBackupsCount;
    public string GetExtention => extention;
    public string GetBackupExtention => backupExtention;
    public bool UsesStreams => usesStreams;
    public WritableDataType GetWriteMode => writeMode;
    public string GetBackupFilePath(int i, string FileName, string subDir = "")
    {
        // Example: i 2, FileName slot and subDir saves give <root>/saves/slot_2.bak.
        return Path.Combine(GetSubDirPath(subDir), FileName + "_" + i + GetBackupExtention);
    }
    public string GetFilePath(string FileName)
    {
        var orPath = GetMainStoragePath();
        // An empty name returns the storage folder itself, with no extension added.
        if (string.IsNullOrEmpty(FileName)) return orPath;
        return Path.Combine(orPath, FileName + GetExtention);
    }
    public string GetMainStoragePath()
    {
        switch(pathToUse)
        {
            case PathToUse.PersistantDataPath: return Application.persistentDataPath;
            case PathToUse.StreamingAssetsDataPath: return Application.streamingAssetsPath;
            // An enum value outside the two cases logs a warning and falls back to the persistent
            // path.
            default: 
                Debug.LogWarning("undefined path type returnig persistant data path "+ pathToUse.ToString());
                return Application.persistentDataPath;
        }
    }

    public string GetSubDirPath(string subDir)
    {
        //if sub dir is empty
        if (string.IsNullOrEmpty(subDir)) return GetMainStoragePath();
        return Path.Combine(GetMainStoragePath(), subDir);
    }
    public string[] GetAllFilesNamesInDir(string subDir)
    {
        string[] importantFiles = new string[0];
        string dirPath = GetSubDirPath(subDir);
        // A missing folder yields an empty array rather than an exception.
        if (!Directory.Exists(dirPath)) return importantFiles;
        // The search also covers nested folders, and each result is cut to its bare name, so
        // saves/a/b.sav comes back as b.
        string[] dirFiles = Directory.GetFiles(dirPath, "*" + GetExtention, SearchOption.AllDirectories);
        for (int i = 0; i < dirFiles.Length; i++)
        {
            if (Path.GetExtension(dirFiles[i]).Contains(GetExtention))
            {
                dirFiles[i] = Path.GetFileName(dirFiles[i]);
                dirFiles[i] = dirFiles[i].Replace(GetExtention, "");
            }
        }
        return dirFiles;
    }
    #endregion Pub
}
}
