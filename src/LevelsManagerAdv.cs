using JG_Lib;
using JG_Lib.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that moves the game between levels and keeps the current levels group, level and entry
/// point, which S_GameLevelIdentity saves.
/// </summary>
public class LevelsManagerAdv : Singleton<LevelsManagerAdv>
{
    public enum StartBehavior
    {
        TriggerEvent,
        Nothing,
    }
    [Header("Events")]
    public JG_LevelsGroupLeftEvent E_beforeLeftLevelsGroup;
    public JG_LevelLoadedEvent E_beforeUnLoadedLevel;
    public JG_LevelLoadedEvent E_afterLoadedLevel;
    public JG_LevelsGroupLeftEvent E_afterEnteredNewLevelsGroup;

    [Header("Extra Events")]
    public JG_GameEventString E_afterLoadedPlayableLevel;
    public JG_GameEventString E_afterLoadedUnPlayableLevel;

    [Header("Variables")]
    [SerializeField] private GameLevelsGroup firstLevel;
    [SerializeField] private GameLevelsGroup mainMenu;
    [SerializeField] private Var_AsyncOperation loadOperation;

    [Header("Hints Scene Settings")]
    [SerializeField] private bool usesHintsScene;
    [SerializeField] private GameLevelsGroup hintsScene;
    [SerializeField] private Var_bool wasContinuePressed;

    [Header("Edit Time Helper")]
    [Tooltip("if true, and we start from a game level, we save it to default slot")]
    [SerializeField] private StartBehavior whenWeStartFromGameLevel;

    Coroutine enteringLevelCoro;

    [Header("Read Only")]
    public GameLevelsGroup lastLevelsGroup;
    public GameLevel lastLevel;

    [SerializeField] LevelEntryPointType lastEntryPointType;
    public string LastEntryPointName
    {
        get
        {
            // An unassigned or destroyed entry point type gives an empty name, so the save then
            // stores an empty entry point.
            if (!lastEntryPointType)
            {
                return "";
            }
            return lastEntryPointType.name;
        }
    }
    public bool isMovingBetweenLevels
    {
        get
        {
            return enteringLevelCoro != null;
        }
    }
    /// <summary>
    /// Reads the position from the active scene's name, so play started directly inside a level
    /// still has a current group and level.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //getting the last level, from the scene name
        GameLevelsGroup.GetDataOfScene(SceneManager.GetActiveScene().name, out lastLevelsGroup, out lastLevel);
    }
    /// <summary>
    /// An entry point is only resolved for game levels that have registered points. In every other
    /// case it is cleared and LastEntryPointName is empty.
    /// </summary>
    IEnumerator Start()
    {
        yield return 0;//wait a frame, so that the level entry pointsBehaviours get regustered.

        //if we have no last entry point, that means we start directly from the level
        if (lastLevelsGroup && lastLevelsGroup.isGameLevel && LevelEntryPointBehavior.HasPoints())//if the scene is a game scene
        {
            var myPlayer = GameObject.FindGameObjectWithTag("Player");//get the player

            //if player is already present in scene, use its closest point
            if (myPlayer)
            {
                // The point closest to a player already in the scene is taken, so a save resumes
                // near where play began.
                lastEntryPointType = LevelEntryPointBehavior.GetClosest(myPlayer).EntryPointType;
            }
            else//get just the first point
            {
                lastEntryPointType = LevelEntryPointBehavior.GetFirst().EntryPointType;
            }
        }
        else
        {
            lastEntryPointType = null;
        }

        // For a non-game levels group, E_afterLoadedLevel is skipped unless TriggerEvent is
        // chosen. Game levels always raise it.
        if (whenWeStartFromGameLevel != StartBehavior.TriggerEvent && lastLevelsGroup != null && !lastLevelsGroup.isGameLevel)
        {
            CallExtraEvents();//call the extra events at least once!
            yield break;
        }

        E_afterLoadedLevel?.Raise(new GameLoadPointDef(lastLevelsGroup, lastLevel.levelName, lastEntryPointType));
        CallExtraEvents();//call the extra events at least once!
    }
    public void StartNewGame()
    {
        LoadLevelSingle(firstLevel);
    }
    /// <summary>
    /// Both names must be non-empty and the group must be found. Otherwise the first level loads,
    /// or nothing happens when fallBackToFirstLevel is false.
    /// </summary>
    public void ContinueGame(Dictionary<string, object> data, bool fallBackToFirstLevel = true)
    {
        //extract the identity from json
        S_GameLevelIdentity.ExtractLevelIdentity(data, out var levelsGroupName, out var levelName, out var entryPoint);

        //check if we have valid info
        if (!string.IsNullOrEmpty(levelName) && !string.IsNullOrEmpty(levelsGroupName))//if we have data that isnt just mainmenu or firstlevel
        {
            //try to get the levels group with the savedd name
            var foundLevelsGroup = GameLevelsGroup.GetLevelsGroup(levelsGroupName);
            if (foundLevelsGroup)
            {
                //try to get and enter location with its name
                var gameLocation = foundLevelsGroup.GetLevel(levelName);

                LevelEntryPointType levelEntryPointType = GameLevelsGroup.GetEntryPointType(entryPoint);//try to get the entry-point
                LoadLevelSingle(foundLevelsGroup, gameLocation, levelEntryPointType);
                return;
            }
        }

        //if we couldnt find a valid level info from beginning to end, we start from first

        if (fallBackToFirstLevel)
        {
            LoadLevelSingle(firstLevel);
        }
    }
    public void LoadMainMenu()
    {
        Debug.Log("Called loading main menu?");
        LoadLevelSingle(mainMenu);
    }
    /// <summary>
    /// Calls a single level loading event (one level normalle)
    /// </summary>
    /// <param name="levelsGroup"></param>
    public void LoadLevelSingle(GameLevelsGroup levelsGroup)
    {
        // Enters the group's first location at that location's first entry point.
        LoadLevelSingle(levelsGroup, levelsGroup.GetFirstLocation(), levelsGroup.GetFirstLocation().firstEntryPoint);
    }
    public void LoadLevelSingle(GameLoadPointDef loadPoint)
    {
        LoadLevelSingle(loadPoint.levelsGroup, loadPoint.GetLevel(), loadPoint.GetEntryPointType());
    }
    /// <summary>
    /// Loads a single level, with its exact information, + animation
    /// </summary>
    /// <param name="gameLevel"></param>
    /// <param name="gameLocation"></param>
    /// <param name="entryPointType"></param>
    public void LoadLevelSingle(GameLevelsGroup gameLevel, GameLevel gameLocation, LevelEntryPointType entryPointType)
    {
        // Stops the running transition and every other coroutine on this component, including
        // Start if it is still waiting its frame. Only one transition runs at a time.
        this.KillCoro(ref enteringLevelCoro);
        StopAllCoroutines();//stop all get level requests

        enteringLevelCoro = StartCoroutine(EnterLevelSingle(gameLevel, gameLocation, entryPointType));
    }
    IEnumerator EnterLevelSingle(GameLevelsGroup newLevelsGroup, GameLevel newGameLevel, LevelEntryPointType entryPoint)
    {
        // Built before lastLevelsGroup is overwritten. It compares the old group with the new one,
        // and the same instance serves both the before and after group events.
        LevelsGroupLeftEventData leftLevelData = new LevelsGroupLeftEventData(lastLevelsGroup, newLevelsGroup);

        //if left levels group is valid and we have an event assigned
        if (leftLevelData.AreLevelsDifferent())
            E_beforeLeftLevelsGroup?.Raise(leftLevelData);

        // This event must carry the old position, so it has to fire before the assignments below.
        if (lastLevel.IsValid())
        {
            E_beforeUnLoadedLevel?.Raise(new GameLoadPointDef(lastLevelsGroup, lastLevel.levelName, lastEntryPointType));
        }

        //assign new values
        lastLevelsGroup = newLevelsGroup;
        // The new position is stored before loading starts. A save taken during the load already
        // points at the destination.
        lastLevel = newGameLevel;
        lastEntryPointType = entryPoint;

        AsyncOperation op;
        bool hasDestroyed = false;

        // The hints scene is loaded in single mode and waited on until done, replacing the current
        // scene before the target starts loading.
        if (usesHintsScene)
        {
            //load the hints scene
            op = SceneManager.LoadSceneAsync(hintsScene.GetFirstLocation().scene);

            //wait for op to finish
            while (op != null && !op.isDone)
            {
                if (!hasDestroyed)
                {
                    hasDestroyed = true;
                }

                yield return 0;
            }
        }

        //load scene but dont activate it yet
        op = SceneManager.LoadSceneAsync(lastLevel.scene);//this will load its game scene
        // The operation is shared through loadOperation so other objects can read the load's
        // progress.
        loadOperation.Value = op;

        // With hints enabled, the target loads in the background and is activated only after
        // wasContinuePressed turns true. Until then, isDone stays false.
        if (usesHintsScene)
        {
            //wait for continue to be bressed
            op.allowSceneActivation = false;
            while (!wasContinuePressed.Value)
            {
                yield return 0;
            }
            op.allowSceneActivation = true;
        }

        // LoadSceneAsync returns null for a scene missing from the build. The loaded-level events
        // below are then never raised.
        if (op is null)
        {
            Debug.LogWarning("trying to move to a scene that is not a part of build settings " + lastLevel.levelName);
            yield break;
        }

        //wait for scene to actually get loaded
        while (!op.isDone)
        {
            if (!hasDestroyed)
            {
                hasDestroyed = true;
            }

            yield return 0;
        }
        enteringLevelCoro = null;//the move is over; reset before the events, so a load that a listener starts keeps its own

        //if game levels group is different, call its events, or if we started directly from gameLevel, call its events
        if (leftLevelData.AreLevelsDifferent())
            E_afterEnteredNewLevelsGroup?.Raise(leftLevelData);

        // Raised only after activation finishes, so listeners see the new scene's objects.
        E_afterLoadedLevel?.Raise(new GameLoadPointDef(lastLevelsGroup, lastLevel.levelName, lastEntryPointType));
        CallExtraEvents();//call the extra events
    }
    #region Helper Fucntions
    public GameLoadPointDef GetLoadPointFromLastEntryPoint()
    {
        return new GameLoadPointDef(lastLevelsGroup, lastLevel.levelName, lastEntryPointType);
    }
    #endregion
    /// <summary>
    /// Exactly one extra event fires. A game group raises the playable event; otherwise the level
    /// name is sent, or the active scene's name when the level is not valid.
    /// </summary>
    void CallExtraEvents()
    {
        //only call it for game levels
        if (lastLevelsGroup != null && lastLevelsGroup.isGameLevel)
        {
            E_afterLoadedPlayableLevel?.Raise(lastLevel.levelName);
        }
        else if (lastLevel.IsValid())
        {
            E_afterLoadedUnPlayableLevel?.Raise(lastLevel.levelName);
        }
        else
        {
            E_afterLoadedUnPlayableLevel?.Raise(SceneManager.GetActiveScene().name);
        }
    }
}
