/*
 * Drives the game program through its level flow and checks where each move ends: scene, levels
 * group, entry point, respawner records and on-screen labels. The first three tests play through
 * the menus with console commands, and the later ones build small scenes in code to pin single
 * rules: nearest entry point, continue fallback, the load held on the hints scene, scene parts
 * streamed by distance or trigger, the persistent-scene bootstrapper and deferred save spreading.
 * Every move between levels passes through the hints scene, so the helpers click the trigger and
 * then Continue, with short waits between. LevelsManagerAdv.instance is the shared state most
 * assertions read.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using JG_Lib;
using JG_Lib.Saving;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Levels, the persistent scene, scene parts and respawn.</summary>
    public class LevelsTests : EngineTest
    {
        /// <summary>Unloads the scenes, so the project's static registries (entry points, respawners)
        /// hear OnDisable as they do when Unity leaves play mode.</summary>
        public override void Dispose()
        {
            Engine.LoadScene("Empty");
            base.Dispose();
        }

        static void Run(string command) => Assert.Null(Commands.Execute(command));

        /// <summary>
        /// Reads the labels the game shows, such as Location, Death Screen and Progress; if no
        /// object has the name, this throws instead of failing an assertion.
        /// </summary>
        static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>Clicks what moves the game, then "Continue" on the hints scene.</summary>
        static void Enter(string click)
        {
            // The first wait lets the hints scene come up while the level loads behind it; the
            // level stays held until Continue is clicked, and the second wait lets it finish
            // activating.
            Run("click " + click);
            Run("wait 0.1");
            Run("click Continue");
            Run("wait 0.1");
        }

        static void AssertAt(string level, string entryPoint)
        {
            // Checks one arrival from five sides: active scene, the manager's last level, its last
            // entry point, the moving flag cleared, and the Location label reading "Playing " plus
            // the level.
            var levels = LevelsManagerAdv.instance;
            Assert.Equal(level, SceneManager.GetActiveScene().name);
            Assert.Equal(level, levels.lastLevel.levelName);
            Assert.Equal(entryPoint, levels.LastEntryPointName);
            Assert.False(levels.isMovingBetweenLevels);
            Assert.Equal("Playing " + level, Text("Location"));
        }

        static LevelEntryPointBehavior EntryPoint(string name, float x)
        {
            // Setup takes the entry-point type that GameLevelsGroup finds for this name, so the
            // names given must be ones the levels groups know.
            var point = new GameObject(name).AddComponent<LevelEntryPointBehavior>();
            point.transform.position = new Vector3(x, 0, 0);
            point.Setup(true, GameLevelsGroup.GetEntryPointType(name));
            return point;
        }

        static ScriptableObject SceneAsset(string name)
        {
            // Only the name is set; the loader receives these objects and the later checks look
            // scenes up by the same names.
            var scene = ScriptableObject.CreateInstance<ScriptableObject>();
            scene.name = name;
            return scene;
        }

        // ---------------- the jobs, through the game program ----------------
        [Fact]
        public void TheGameMovesBetweenItsLevelsAndContinuesFromTheSave()
        {
            Programs.Start("game");
            Run("wait 0.1");
            Assert.Equal("In MainMenu", Text("Location"));
            var groups = new List<string>();
            // Records each change of levels group as "old>new". Going from Level 1 to Level 2
            // stays inside Chapter1 and adds nothing, so the run yields exactly three entries.
            LevelsManagerAdv.instance.E_afterEnteredNewLevelsGroup.Connect(d => groups.Add(d.oldLevelsGroup.name + ">" + d.newLevelGroup.name));

            Enter("New Game");
            AssertAt("Level 1", "Level1_Start");
            Enter("Gate To Level 2");
            AssertAt("Level 2", "Level2_Start");
            // Coming back from Level 2 lands on Level1_Gate, not on the level's start.
            Enter("Gate To Level 1");
            AssertAt("Level 1", "Level1_Gate");
            Enter("Main Menu");
            Assert.Equal("In MainMenu", Text("Location"));
            // Continue reads what the moves above saved, so it returns to the last entry point
            // used, Level1_Gate.
            Enter("Continue Game");

            AssertAt("Level 1", "Level1_Gate");
            Assert.Equal(new[] { "MainMenu>Chapter1", "Chapter1>MainMenu", "MainMenu>Chapter1" }, groups);
        }

        [Fact]
        public void TheManagersOutliveTheLevelsAndLevel2StreamsItsCellar()
        {
            Programs.Start("game");
            // Captured before any level change, so the checks below show the very same objects
            // survive four moves.
            var managers = new Component[] { JG_SavingSystem.instance, GameLevelIdentityInfo.instance, JG_Debugger.instance, DevConsole.Instance, LevelsManagerAdv.instance, JG_RespawnManager.instance };
            Enter("New Game");
            Enter("Main Menu");
            Enter("New Game");
            Enter("Gate To Level 2");

            Assert.Single(Object.FindObjectsOfType<PersistantScene>());
            Assert.Empty(Object.FindObjectsOfType<PersistantSceneBootStrapper>());
            foreach (var manager in managers)
            {
                // Unity's bool conversion of a Component is false once it is destroyed, so this
                // proves each captured manager is still alive.
                Assert.True(manager);
                Assert.Single(Object.FindObjectsOfType(manager.GetType()));
                Assert.Equal("DontDestroyOnLoad", manager.gameObject.scene.name);
            }
            // The cellar loads beside Level 2: it becomes loaded while Level 2 stays the active
            // scene.
            Run("click Open Cellar");
            Run("wait 0.1");
            Assert.True(Loaded(GameProgram.Cellar));
            Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
            Run("click Close Cellar");
            Run("wait 0.1");
            // Closing unloads the scene and its Cellar object; reopening brings the object back.
            Assert.False(Loaded(GameProgram.Cellar));
            Assert.Null(GameObject.Find("Cellar"));
            Run("click Open Cellar");
            Run("wait 0.1");
            Assert.NotNull(GameObject.Find("Cellar"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheDeathScreenRespawnsThePlayerAtTheRespawnerOfTheChosenKind()
        {
            Programs.Start("game");
            Enter("New Game");
            var manager = JG_RespawnManager.instance;
            // Private fields read by reflection once, here, and checked again after the clicks
            // below.
            var respawning = (Var_bool)Engine.GetField(manager, "areWeRespawning");
            var active = (JG_ActiveRespawnData)Engine.GetField(manager, "activeRespawnData");
            Run("click Die");
            Assert.Equal("You died", Text("Death Screen"));
            // Before a checkpoint is reached, the death screen offers no checkpoint respawn.
            Assert.Null(GameObject.Find("Respawn At Checkpoint"));
            Run("click Checkpoint");
            Run("click Die");
            Assert.NotNull(GameObject.Find("Respawn At Checkpoint"));
            // Reaching a checkpoint adds only that option; the BoneFire one stays absent.
            Assert.Null(GameObject.Find("Respawn At BoneFire"));

            Run("click Respawn At Checkpoint");
            Assert.True(respawning.Value);
            Assert.Equal(JG_RespawnerObjType.Checkpoint, active.targetRespawnType);
            // The choice is recorded and the death screen closes at once; the move itself still
            // passes through the hints scene.
            Assert.Null(GameObject.Find("Death Screen"));
            Run("wait 0.1");
            Run("click Continue");
            Run("wait 0.1");

            AssertAt("Level 1", "Level1_Gate");
            // After arrival the respawn flag and target type are reset, while the respawner
            // records keep the entry point and the checkpoint with its character.
            Assert.False(respawning.Value);
            Assert.Equal(JG_RespawnerObjType.None, active.targetRespawnType);
            Assert.Equal("Level1_Gate", manager.GetRespawnerObj(JG_RespawnerObjType.EntryPoint).key);
            Assert.Equal("Checkpoint_Level 1_", manager.GetRespawnerObj(JG_RespawnerObjType.Checkpoint).key);
            Assert.Equal("Hero", manager.GetRespawnerObj(JG_RespawnerObjType.Checkpoint).charaOnPoint);
        }

        // ---------------- the rules they rest on ----------------
        [Theory]
        [InlineData(true, "Level1_Gate")]
        [InlineData(false, "Level1_Start")]
        public void PlayStartedInALevelTakesTheEntryPointNearestThePlayerElseTheFirst(bool withPlayer, string entryPoint)
        {
            Engine.RegisterScene("Level 1", () =>
            {
                EntryPoint("Level1_Start", 0);
                EntryPoint("Level1_Gate", 20);
                // At x = 15 the player is 5 from Level1_Gate at 20 and 15 from Level1_Start at 0,
                // so the gate wins; with no player the first entry point is taken.
                if (withPlayer) new GameObject("Player") { tag = "Player" }.transform.position = new Vector3(15, 0, 0);
                new GameObject("Levels").AddComponent<LevelsManagerAdv>().E_afterLoadedLevel = ScriptableObject.CreateInstance<JG_LevelLoadedEvent>();
            });
            Engine.LoadScene("Level 1");
            GameLoadPointDef loaded = null;
            LevelsManagerAdv.instance.E_afterLoadedLevel.Connect(d => loaded = d);
            Engine.Run(0.05f);

            Assert.Equal("Chapter1", loaded.levelsGroup.name);
            Assert.Equal("Level 1", loaded.GetLevelName());
            Assert.Equal(entryPoint, loaded.GetEntryPointName());
        }

        [Fact]
        public void ContinueFallsBackToTheFirstLevelOnlyWhenAsked()
        {
            Programs.Start("game");
            // A save naming a group and level that no levels group holds.
            var unknown = new Dictionary<string, object> { [S_GameLevelIdentity.LevelGroupSaveKey] = "Chapter9", [S_GameLevelIdentity.LevelSaveKey] = "Level 9" };
            // With false, no fallback is asked for, so the game stays on the main menu.
            LevelsManagerAdv.instance.ContinueGame(unknown, false);
            Run("wait 0.1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

            // Continue Game from the menu, with no level reached in this run, ends at the first
            // level's first entry point.
            Enter("Continue Game");
            AssertAt("Level 1", "Level1_Start");
        }

        [Fact]
        public void TheLevelWaitsLoadedOnTheHintsSceneUntilContinueIsClicked()
        {
            Programs.Start("game");
            Run("click New Game");
            Assert.Equal("HintsScene", SceneManager.GetActiveScene().name);
            // Continue cannot be clicked yet, so Execute returns a text here.
            Assert.NotNull(Commands.Execute("click Continue"));

            Run("wait 3");
            var load = ((Var_AsyncOperation)Engine.GetField(LevelsManagerAdv.instance, "loadOperation")).Value;
            Assert.False(load.isDone);
            // 0.9 is where Unity's AsyncOperation progress stops while scene activation is held
            // back, so the level stays loaded but inactive even after 3 s.
            Assert.Equal(0.9f, load.progress);
            Assert.True(LevelsManagerAdv.instance.isMovingBetweenLevels);
            Assert.Equal("HintsScene", SceneManager.GetActiveScene().name);
            // The label shows a percentage such as "90%"; the sign is trimmed before parsing.
            Assert.True(int.Parse(Text("Progress").TrimEnd('%')) >= 90);

            Run("click Continue");
            Run("wait 0.05");
            // One click and 0.05 s are enough to finish the held load.
            Assert.True(load.isDone);
            AssertAt("Level 1", "Level1_Start");
        }

        [Fact]
        public void ScenePartsLoadByThePlayersDistanceAndByTrigger()
        {
            Engine.RegisterScene("Keep", () =>
            {
                new GameObject("Complex Scene Manager").AddComponent<ComplexSceneManager>();
                var player = new GameObject("Player") { tag = "Player" };
                // The player starts at x = 200, far from both doors.
                player.transform.position = new Vector3(200, 0, 0);
                player.AddComponent<SphereCollider>();
                // Unity sends trigger messages only when one side has a rigidbody; kinematic so
                // physics does not move the player.
                player.AddComponent<Rigidbody>().isKinematic = true;
                var byDistance = new GameObject("Hall Door").AddComponent<ScenePartLoader>();
                // Distance is measured from the door's own transform at the origin.
                Engine.SetField(byDistance, "comparisionPoint", byDistance.transform);
                Engine.SetField(byDistance, "scenes", new[] { SceneAsset("Hall") });
                var byTrigger = new GameObject("Vault Door").AddComponent<ScenePartLoader>();
                byTrigger.transform.position = new Vector3(0, 0, 100);
                // A default box trigger at z = 100, so z = 100 is inside it and z = 130 outside.
                byTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                Engine.SetField(byTrigger, "loadMethod", ScenePartLoader.LoadMethod.Trigger);
                Engine.SetField(byTrigger, "scenes", new[] { SceneAsset("Vault") });
            });
            Engine.LoadScene("Keep");
            var player = GameObject.Find("Player").transform;
            // Each move runs 0.1 s of frames so the loaders can react.
            void MoveTo(float x, float z) { player.position = new Vector3(x, 0, z); Engine.Run(0.1f); }

            MoveTo(45, 0);
            Assert.True(Loaded("Hall"));
            // Loaded at 45, the hall stays loaded at 55 and unloads only at 65.
            MoveTo(55, 0);
            Assert.True(Loaded("Hall"));
            MoveTo(65, 0);
            Assert.False(Loaded("Hall"));
            player.tag = "Untagged";
            // An untagged player inside the trigger loads nothing, so the trigger checks the
            // Player tag.
            MoveTo(0, 100);
            Assert.False(Loaded("Vault"));
            // Leaving and re-tagging makes the next move a fresh entry.
            MoveTo(0, 130);
            player.tag = "Player";
            MoveTo(0, 100);
            Assert.True(Loaded("Vault"));
            MoveTo(0, 130);
            Assert.False(Loaded("Vault"));
            // Parts load beside Keep without becoming the active scene.
            Assert.Equal("Keep", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ABootStrapperMakesThePersistentSceneOnceFromResources()
        {
            // The prefab the bootstrapper loads from Resources under this name, with
            // LevelsManagerAdv on a child.
            var prefab = Engine.CreatePrefab("Persistant Scene");
            prefab.AddComponent<PersistantScene>();
            new GameObject("Levels").transform.SetParent(prefab.transform);
            prefab.transform.GetChild(0).gameObject.AddComponent<LevelsManagerAdv>();
            Engine.RegisterResource("Persistant Scene", prefab);
            // Each level holds its own bootstrapper, so the second load meets one again.
            foreach (var level in new[] { "Level 1", "Level 2" })
                Engine.RegisterScene(level, () => new GameObject("Boot").AddComponent<PersistantSceneBootStrapper>());

            Engine.LoadScene("Level 1");
            var persistent = PersistantScene.instance;
            Engine.LoadScene("Level 2");
            Engine.Step(0.02f);

            Assert.Same(persistent, Object.FindObjectsOfType<PersistantScene>().Single());
            // The made instance carries this name, and the Levels child stays under it.
            Assert.Equal("Persistant Scene From Code", persistent.name);
            Assert.Same(persistent.transform, LevelsManagerAdv.instance.transform.parent);
            Assert.Empty(Object.FindObjectsOfType<PersistantSceneBootStrapper>());
        }

        [Fact]
        public void SavedDataIsSpreadOnceTheRequestedSceneIsActive()
        {
            Engine.RegisterScene("Level 2", () =>
            {
                var sign = new GameObject("Sign").AddComponent<S_Name>();
                // A custom key, so the sign matches the "Sign.Name" entry of the requested data.
                Engine.SetField(sign, "key", new StringGuid { idType = StringGuid.IDType.Custom, uniqueIdentifier = "Sign.Name" });
            });
            var owner = new GameObject("Levels").AddComponent<LevelsManagerAdv>();
            // The owner must survive the scene loads below.
            Object.DontDestroyOnLoad(owner.gameObject);
            var distributor = new DataDistributor();
            distributor.Setup(owner, new SimpleSaver());
            // The distributor hears of scene changes only through this subscription.
            SceneManager.activeSceneChanged += distributor.OnSceneChanged;
            distributor.RequestDataSpreadToScene(new Dictionary<string, object> { ["Sign.Name"] = "Welcome" }, "Level 2");

            // Level 1 becomes active first; the request names Level 2, so nothing is spread there.
            Engine.LoadScene("Level 1");
            Engine.LoadScene("Level 2");
            // The saved value is applied to the sign's object name, turning "Sign" into "Welcome".
            Assert.NotNull(GameObject.Find("Welcome"));
            // A fresh Level 2 keeps the name "Sign": the request was used up on the first
            // activation.
            Engine.LoadScene("Level 2");
            Assert.NotNull(GameObject.Find("Sign"));
        }
    }
}
