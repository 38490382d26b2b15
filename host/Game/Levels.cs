using System;
using System.Linq;
using Doozy.Engine;
using Doozy.Engine.UI;
using Honor.Localization;
using Honor.Saving;
using JG_Lib;
using JG_Lib.Achievments;
using JG_Lib.CrossPlatform;
using JG_Lib.Interaction_System;
using JG_Lib.Saving;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Levels, scenes and respawn. The first scene holds the persistent scene (PersistantScene:
    /// DontDestroyOnLoad, so loading a level keeps it), with the managers that the other parts build
    /// (PersistentManagers) and the levels part's own: LevelsManagerAdv with S_GameLevelIdentity,
    /// JG_RespawnManager with S_RespawnManager, the "Location" text (JG_OnLevelLoadedEventListener)
    /// and the death screen (JG_RespawnDisplayController). The copy built when the main menu loads
    /// again destroys itself. The main menu holds "New Game" and "Continue Game"; each move between
    /// levels waits in the hints scene until its "Continue" is clicked. Level 1 and Level 2
    /// (Resources/LevelsData/Chapter1, entry points in Resources/EP) hold the player, a gate to the
    /// other level (R_GoToLevelAdv), a respawner (R_RespawnerObjControl), "Die" and "Main Menu";
    /// Level 2 streams in its cellar (ScenePartLoader through its ComplexSceneManager).
    /// </summary>
    public static partial class GameProgram
    {
        public const string Level1 = "Level 1", Level2 = "Level 2", HintsScene = "HintsScene", Cellar = "Level 2 Cellar";

        /// <summary>The managers of the other parts that the game keeps across level loads.</summary>
        static readonly Type[] PersistentManagers = { typeof(JG_SavingSystem), typeof(GameLevelIdentityInfo), typeof(JG_Debugger), typeof(DevConsole),
            typeof(SettingsSaver), typeof(Localizer), typeof(JG_AchievementsManager), typeof(JG_CrossPlatformController) };

        /// <summary>Raised when the player dies; the death screen answers it.</summary>
        public static JG_GameEvent PlayerDied { get; private set; }
        static JG_GameEventString afterLoadedPlayableLevel, afterLoadedUnPlayableLevel;
        static JG_LevelsGroupLeftEvent beforeLeftLevelsGroup, afterEnteredNewLevelsGroup;
        static Var_AsyncOperation levelLoadOperation;
        static Var_bool wasContinuePressed, areWeRespawning;
        static JG_ActiveRespawnData activeRespawnData;
        static JG_PlayerType hero;

        /// <summary>The assets the scenes share, and the scenes after the first.</summary>
        static partial void RegisterScenes()
        {
            PlayerDied = SavingAsset<JG_GameEvent>("E_OnPlayerDied");
            afterLoadedPlayableLevel = SavingAsset<JG_GameEventString>("E_AfterLoadedPlayableLevel");
            afterLoadedUnPlayableLevel = SavingAsset<JG_GameEventString>("E_AfterLoadedUnPlayableLevel");
            beforeLeftLevelsGroup = SavingAsset<JG_LevelsGroupLeftEvent>("E_BeforeLeftLevelsGroup");
            afterEnteredNewLevelsGroup = SavingAsset<JG_LevelsGroupLeftEvent>("E_AfterEnteredNewLevelsGroup");
            levelLoadOperation = SavingAsset<Var_AsyncOperation>("LevelLoadOperation");
            wasContinuePressed = SavingAsset<Var_bool>("WasContinuePressed");
            areWeRespawning = SavingAsset<Var_bool>("AreWeRespawning");
            activeRespawnData = SavingAsset<JG_ActiveRespawnData>("Active Respawn Data");
            hero = SavingAsset<JG_PlayerType>("Hero");

            Engine.RegisterScene(HintsScene, BuildHintsScene);
            Engine.RegisterScene(Level1, () =>
            {
                BuildLevel("Level1_Start", "Level1_Gate");
                Gate("Gate To Level 2", Level2, "Level2_Start");
                Respawner("Checkpoint", JG_RespawnerObjType.Checkpoint, Level1, "Level1_Gate");
            });
            Engine.RegisterScene(Level2, () =>
            {
                BuildLevel("Level2_Start");
                Gate("Gate To Level 1", Level1, "Level1_Gate");
                Respawner("Bonfire", JG_RespawnerObjType.BoneFire, Level2, "Level2_Start");
                new GameObject("Complex Scene Manager").AddComponent<ComplexSceneManager>();
                var cellarDoor = new GameObject("Cellar Door").AddComponent<ScenePartLoader>();
                Engine.SetField(cellarDoor, "loadMethod", ScenePartLoader.LoadMethod.External);
                Engine.SetField(cellarDoor, "scenes", new[] { SavingAsset<ScriptableObject>(Cellar) });//the scene asset: only its name is read
                Clicked(ShownObject("Open Cellar", null), cellarDoor.ExtLoadScenes);
                Clicked(ShownObject("Close Cellar", null), cellarDoor.ExtUnloadScenes);
            });
            Engine.RegisterScene(Cellar, () => ShownObject("Cellar", null));
        }

        static partial void BuildLevels()
        {
            var persistent = new GameObject("Persistant Scene");
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                if (PersistentManagers.Any(t => root.GetComponent(t) != null)) root.transform.SetParent(persistent.transform, false);
            persistent.AddComponent<PersistantScene>();

            var levels = Child(persistent, "Levels Manager").AddComponent<LevelsManagerAdv>();
            levels.E_beforeLeftLevelsGroup = beforeLeftLevelsGroup;
            levels.E_beforeUnLoadedLevel = BeforeUnLoadedLevel;
            levels.E_afterLoadedLevel = AfterLoadedLevel;
            levels.E_afterEnteredNewLevelsGroup = afterEnteredNewLevelsGroup;
            levels.E_afterLoadedPlayableLevel = afterLoadedPlayableLevel;
            levels.E_afterLoadedUnPlayableLevel = afterLoadedUnPlayableLevel;
            Engine.SetField(levels, "firstLevel", LevelsGroup("Chapter1"));
            Engine.SetField(levels, "mainMenu", LevelsGroup("MainMenu"));
            Engine.SetField(levels, "loadOperation", levelLoadOperation);
            Engine.SetField(levels, "usesHintsScene", true);
            Engine.SetField(levels, "hintsScene", LevelsGroup("Hints"));
            Engine.SetField(levels, "wasContinuePressed", wasContinuePressed);
            AddSavable<S_GameLevelIdentity>(levels.gameObject, "GameLevelID");

            var respawn = Child(persistent, "Respawn Manager").AddComponent<JG_RespawnManager>();
            Engine.SetField(respawn, "activeRespawnData", activeRespawnData);
            Engine.SetField(respawn, "areWeRespawning", areWeRespawning);
            AddSavable<S_RespawnManager>(respawn.gameObject, "RespawnManager");

            var location = ShownObject("Location", persistent.transform).GetComponent<TextMeshProUGUI>();
            location.text = "";
            var listener = location.gameObject.AddComponent<JG_OnLevelLoadedEventListener>();
            Engine.SetField(listener, "afterLoadedPlayableLevel", afterLoadedPlayableLevel);
            Engine.SetField(listener, "afterLoadedUnPlayableLevel", afterLoadedUnPlayableLevel);
            ((UnityStringEvent)Engine.GetField(listener, "u_afterLoadedPlayableLevel")).AddListener(level => location.text = "Playing " + level);
            ((UnityStringEvent)Engine.GetField(listener, "u_afterLoadedUnPlayableLevel")).AddListener(scene => location.text = "In " + scene);

            BuildDeathScreen(persistent);

            Clicked(ShownObject("New Game", null), () => LevelsManagerAdv.instance.StartNewGame());
            Clicked(ShownObject("Continue Game", null), () => LevelsManagerAdv.instance.ContinueGame(JG_SavingSystem.instance.GetCurrSlotData(false)));
        }

        /// <summary>Hidden until the player dies; a respawn button is shown while the respawn manager holds its kind.</summary>
        static void BuildDeathScreen(GameObject persistent)
        {
            var screen = ShownObject("Death Screen", persistent.transform);
            screen.GetComponent<TextMeshProUGUI>().text = "You died";
            var view = screen.AddComponent<UIView>();
            var display = Child(persistent, "Respawn Display").AddComponent<JG_RespawnDisplayController>();
            Engine.SetField(display, "onPlayerDied", PlayerDied);
            Engine.SetField(display, "boneFireUI", RespawnButton(view, "Respawn At BoneFire", display.OnRespawnAtBoneFire));
            Engine.SetField(display, "checkpointUI", RespawnButton(view, "Respawn At Checkpoint", display.OnRespawnAtCheckPoint));
            RespawnButton(view, "Respawn At Entry Point", display.RespawnAtLastEntryPoint);
            screen.SetActive(false);
            // What the game's Doozy graph does with the death event: show the screen.
            GameEventMessage.Received += message => { if (message.EventName == JG_RespawnDisplayController.DeathScreenEvent && view) view.Show(); };
        }

        static GameObject RespawnButton(UIView screen, string name, UnityAction respawn)
        {
            var button = ShownObject(name, screen.transform);
            Clicked(button, () => { screen.Hide(); respawn(); });
            return button;
        }

        /// <summary>The hints scene: the load's progress, and "Continue" once the level is ready.</summary>
        static void BuildHintsScene()
        {
            new GameObject("Persistant Scene BootStrapper").AddComponent<PersistantSceneBootStrapper>();
            var continueObj = ShownObject("Continue", null);
            var continueButton = continueObj.AddComponent<ContinueButton>();
            Engine.SetField(continueButton, "button", continueObj.AddComponent<Button>());
            Engine.SetField(continueButton, "view", continueObj.AddComponent<UIView>());
            var hints = new GameObject("Hints").AddComponent<HintsScene>();
            Engine.SetField(hints, "slider", new GameObject("Loading").AddComponent<Slider>());
            Engine.SetField(hints, "percentText", new GameObject("Progress").AddComponent<TextMeshProUGUI>());
            Engine.SetField(hints, "continueButton", continueButton);
            Engine.SetField(hints, "requiresContinueClick", true);
            Engine.SetField(hints, "wasContinueClicked", wasContinuePressed);
            Engine.SetField(hints, "loadOperation", levelLoadOperation);
            ShownObject("Hint", null).GetComponent<TextMeshProUGUI>().text = "A checkpoint or a bonfire keeps your place when you fall.";
        }

        /// <summary>What every level holds: the persistent scene's bootstrapper, its entry points (20 m
        /// apart), the player at the first, "Die" and "Main Menu".</summary>
        static void BuildLevel(params string[] entryPoints)
        {
            new GameObject("Persistant Scene BootStrapper").AddComponent<PersistantSceneBootStrapper>();
            for (int i = 0; i < entryPoints.Length; i++)
            {
                var point = new GameObject(entryPoints[i]).AddComponent<LevelEntryPointBehavior>();
                point.transform.position = new Vector3(20 * i, 0, 0);
                point.Setup(true, GameLevelsGroup.GetEntryPointType(entryPoints[i]));
            }
            var player = new GameObject("Player") { tag = "Player" };
            Engine.SetField(player.AddComponent<JG_CharacterController>(), "charaType", hero);
            Clicked(ShownObject("Die", null), PlayerDied.Raise);
            Clicked(ShownObject("Main Menu", null), () => LevelsManagerAdv.instance.LoadMainMenu());
        }

        /// <summary>A click on the gate takes the player to the entry point of the level.</summary>
        static void Gate(string name, string level, string entryPoint) =>
            Engine.SetField(Reactions(name).AddComponent<R_GoToLevelAdv>(), "loadPoint", LoadPoint(level, entryPoint));

        /// <summary>A click on the respawner makes it the one the player comes back to by its kind.</summary>
        static void Respawner(string name, JG_RespawnerObjType type, string level, string entryPoint)
        {
            var go = Reactions(name);
            var respawner = go.AddComponent<JG_RespawnerObjMono>();
            respawner.t = type;
            respawner.loadPoint = LoadPoint(level, entryPoint);
            Engine.SetField(respawner, "playerToUseOnPoint", hero);
            var control = go.AddComponent<R_RespawnerObjControl>();
            Engine.SetField(control, "respawnerObj", respawner);
            Engine.SetField(control, "waitEndType", Reaction.WaitEndType.None);
        }

        /// <summary>An object whose click plays its reactions.</summary>
        static GameObject Reactions(string name)
        {
            var go = ShownObject(name, null);
            Clicked(go, go.AddComponent<ReactionCollection>().PlayCollection);
            return go;
        }

        static void Clicked(GameObject go, UnityAction onClick) => go.AddComponent<Button>().onClick.AddListener(onClick);

        static GameLevelsGroup LevelsGroup(string name) => Resources.Load<GameLevelsGroup>("LevelsData/" + name);

        static GameLoadPointDef LoadPoint(string level, string entryPoint) =>
            new GameLoadPointDef(LevelsGroup("Chapter1"), level, GameLevelsGroup.GetEntryPointType(entryPoint));
    }
}
