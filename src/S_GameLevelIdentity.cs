/*
 * Writes where the player currently is into the scene save data, and reads it back.
 * DirectCaptureState copies the level name, levels-group name and entry-point name from
 * LevelsManagerAdv under the three constant keys. ExtractLevelIdentity does the reverse, and
 * LevelsManagerAdv.ContinueGame uses it to choose which level to load.
 */
using JG_Lib.Saving;
using System.Collections.Generic;
using UnityEngine;

public class S_GameLevelIdentity : SceneSavable
{
    /// <summary>
    /// The writer and ExtractLevelIdentity share these keys, so renaming one makes data saved under
    /// the old key read back as empty.
    /// </summary>
    public const string LevelGroupSaveKey = "LevelsGroupName";
    public const string LevelSaveKey = "LevelAndSceneName";
    public const string EntryPointSaveKey = "EntryPoint";

    protected override void Reset()
    {
        base.Reset();

        //set things correctly
        key.idType = JG_Lib.StringGuid.IDType.Custom;
        // A fixed identifier set from Reset, which Unity runs when the component is added or reset
        // in the editor.
        key.uniqueIdentifier = "GameLevelID";
    }
    public override object CaptureState()
    {
        // Returns null because this state is written straight into the dictionary by
        // DirectCaptureState.
        return null;
    }
    public override void RecoverState(object data)
    {
        
    }
    public override void DirectCaptureState(ref Dictionary<string, object> toDataStore)
    {
        base.DirectCaptureState(ref toDataStore);
       
        //if the main game level group isnt valid, dont save it
        if (LevelsManagerAdv.instance.lastLevelsGroup)
        {
            // Reached only when a levels group is set; otherwise any values already under these
            // keys in toDataStore are left as they are.
            toDataStore[LevelSaveKey] = LevelsManagerAdv.instance.lastLevel.levelName;
            toDataStore[LevelGroupSaveKey] = LevelsManagerAdv.instance.lastLevelsGroup.name;
            // LastEntryPointName is an empty string when no entry point type is set.
            toDataStore[EntryPointSaveKey] = LevelsManagerAdv.instance.LastEntryPointName;
        }
    }
    /// <summary>
    /// Extracts the store-data into constituent levelIdentity, crates empty identity if reqruied
    /// </summary>
    /// <param name="data"></param>
    /// <param name="levelsGroupName"></param>
    /// <param name="levelName"></param>
    /// <param name="entryPoint"></param>
    public static void ExtractLevelIdentity(Dictionary<string,object> data, out string levelsGroupName, out string levelName ,out string entryPoint)
    {
        // Missing keys read back as empty strings, and ContinueGame treats an empty level or group
        // name as having no saved level.
        levelsGroupName = "";
        levelName = "";
        entryPoint = "";

        if (data.ContainsKey(LevelGroupSaveKey))
        {
            levelsGroupName = JG_Lib.Saving.SimpleSaver.JToObject<string>(data[LevelGroupSaveKey]);
        }

        if (data.ContainsKey(LevelSaveKey))
        {
            levelName= JG_Lib.Saving.SimpleSaver.JToObject<string>(data[LevelSaveKey]);//name of the level inself
        }

        if (data.ContainsKey(EntryPointSaveKey))
        {
            entryPoint = JG_Lib.Saving.SimpleSaver.JToObject<string>(data[EntryPointSaveKey]);
        }
    }
}
