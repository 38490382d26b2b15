/*
 * Drives the game's save system through the running game program and checks what comes back. Tests
 * press keys C and V with Commands.Execute or call JG_SavingSystem.instance directly, then inspect
 * scene objects and the .sav and .bak files under DataPath. Calling Programs.Start again within a
 * test begins a fresh session, so a load must rebuild state changed in the earlier one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using JG_Lib.Saving;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's save system, as the game program builds it: keys C and V, its slots API, run-time objects.</summary>
    public class GameSaveTests : EngineTest
    {
        /// <summary>
        /// Gives the main file of a slot; for example, "Slot_0" gives DataPath/Slot_0.sav.
        /// </summary>
        string SlotFile(string name) => Path.Combine(DataPath, name + ".sav");

        [Fact]
        public void KeyCSavesTheSceneAndKeyVPutsItBack()
        {
            Programs.Start("game");
            var crate = GameObject.Find("Crate");
            var door = GameObject.Find("Door");
            var lampB = GameObject.Find("Lamp B");
            var coin2 = GameObject.Find("Coin 2");
            crate.transform.position = new Vector3(1, 2, 3);
            door.GetComponent<Animator>().Play("Open");
            lampB.SetActive(false);
            Commands.Execute("key C");
            Assert.True(File.Exists(SlotFile("Slot_0")));
            // One save of slot 0 leaves five backup files beside the main file.
            Assert.Equal(5, Directory.GetFiles(DataPath, "Slot_0_*.bak").Length);

            // Scale, name and colour were unchanged at save time, so loading must put back
            // Vector3.one, "Crate" and white.
            crate.transform.position = new Vector3(9, 9, 9);
            crate.transform.localScale = new Vector3(2, 2, 2);
            crate.name = "Moved Crate";
            crate.GetComponent<SpriteRenderer>().color = Color.red;
            door.GetComponent<Animator>().Play("Closed");
            door.SetActive(false);
            lampB.SetActive(true);
            // Coin 2 was active when saved, so loading reactivates it, keeps Lamp B inactive and
            // turns the door back on.
            coin2.SetActive(false);
            Commands.Execute("key V");

            Assert.Equal(new Vector3(1, 2, 3), crate.transform.position);
            Assert.Equal(Vector3.one, crate.transform.localScale);
            Assert.Equal("Crate", crate.name);
            Assert.Equal(Color.white, crate.GetComponent<SpriteRenderer>().color);
            Assert.True(door.activeSelf);
            Assert.Equal(Animator.StringToHash("Open"), door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
            Assert.False(lampB.activeSelf);
            Assert.True(coin2.activeSelf);
        }

        [Fact]
        public void TheLevelEventsSaveBeforeUnloadAndLoadAfterLoad()
        {
            Programs.Start("game");
            var system = JG_SavingSystem.instance;
            Dictionary<string, object> captured = null, recovered = null;
            // These callbacks receive the captured and recovered dictionaries, so the test can
            // read which keys were handled.
            system.E_onCapturedState.Connect(d => captured = d);
            system.E_onRecoveredState.Connect(d => recovered = d);
            var level = new GameLoadPointDef(ScriptableObject.CreateInstance<GameLevelsGroup>(), "Level 1", null);
            var crate = GameObject.Find("Crate");
            crate.transform.position = new Vector3(1, 2, 3);

            // The unload event captures the scene, and the load event then puts the crate back at
            // (1, 2, 3).
            GameProgram.BeforeUnLoadedLevel.Raise(level);
            Assert.Contains("Crate.Transform", captured.Keys);
            crate.transform.position = Vector3.zero;
            GameProgram.AfterLoadedLevel.Raise(level);

            Assert.Equal(new Vector3(1, 2, 3), crate.transform.position);
            Assert.Contains("Crate.Transform", recovered.Keys);
        }

        [Fact]
        public void ABrokenSlotFileIsRepairedFromItsBackup()
        {
            Programs.Start("game");
            var crate = GameObject.Find("Crate");
            crate.transform.position = new Vector3(1, 2, 3);
            Commands.Execute("key C");
            // Breaking the main file after a good save; loading must still restore the crate and
            // rewrite a slot file holding its entry.
            File.WriteAllText(SlotFile("Slot_0"), "{ not json");

            crate.transform.position = Vector3.zero;
            Commands.Execute("key V");

            Assert.Equal(new Vector3(1, 2, 3), crate.transform.position);
            Assert.Contains("Crate.Transform", File.ReadAllText(SlotFile("Slot_0")));
        }

        [Fact]
        public void SlotsAreCreatedSwitchedAndDeletedUnderTheirNames()
        {
            Programs.Start("game");
            var system = JG_SavingSystem.instance;
            var deleted = new List<string>();
            system.E_onDeleteSlot.Connect(deleted.Add);

            // Creating slot 2 also makes it active, and its data already holds the crate's
            // transform.
            system.CreateSlot(2, false);
            Assert.True(system.DoesSaveExist(2));
            Assert.Equal("Slot_2", system.GetCurrSlotName());
            Assert.Contains("Crate.Transform", system.GetCurrSlotData(true).Keys);

            system.DeleteActiveSlot();
            Assert.Equal(new[] { "Slot_2" }, deleted);
            Assert.False(system.DoesSaveExist(2));
            // Deleting removes every file starting with Slot_2, backups included, and raises the
            // delete event once with the slot name.
            Assert.Empty(Directory.GetFiles(DataPath, "Slot_2*"));

            // After the rename, key C writes Slot_3.sav and not Slot_0.sav.
            system.UpdateActiveSlotName(3);
            Commands.Execute("key C");
            Assert.Equal("Slot_3", system.GetCurrSlotName());
            Assert.True(File.Exists(SlotFile("Slot_3")));
            Assert.False(File.Exists(SlotFile("Slot_0")));

            deleted.Clear();
            system.DeleteAllSlots();
            // All eleven names, Slot_0 to Slot_10, are reported in order, though most of these
            // slots have no file.
            Assert.Equal(Enumerable.Range(0, 11).Select(i => "Slot_" + i), deleted);
            Assert.Empty(Directory.GetFiles(DataPath, "Slot_*"));
        }

        [Fact]
        public void ObjectsSpawnedOrDestroyedStaySoInTheNextSession()
        {
            Programs.Start("game");
            var barrel = Object.Instantiate(Resources.Load<GameObject>(GameProgram.BarrelPrefabPath));
            barrel.transform.position = new Vector3(4, 0, 0);
            Object.Destroy(GameObject.Find("Coin 1"));
            Commands.Execute("key C");

            // The restart reloads the scene, so Coin 1 exists again until key V applies the save.
            Programs.Start("game");
            Assert.NotNull(GameObject.Find("Coin 1"));
            Commands.Execute("key V");

            Assert.Null(GameObject.Find("Coin 1"));
            // The barrel from the earlier session returns as the first child of this container,
            // with S_ObjLife and its saved position.
            var respawned = GameObject.Find("Dynamically Loaded Objects").transform.GetChild(0);
            Assert.NotNull(respawned.GetComponent<S_ObjLife>());
            Assert.Equal(new Vector3(4, 0, 0), respawned.position);
        }

        [Fact]
        public void ADestroyedSpawnIsDroppedFromTheSaveAndNotRespawned()
        {
            Programs.Start("game");
            var barrel = Object.Instantiate(Resources.Load<GameObject>(GameProgram.BarrelPrefabPath));
            Commands.Execute("key C");
            var key = barrel.GetComponent<S_Transform>().GetKey();
            Assert.Contains(key, File.ReadAllText(SlotFile("Slot_0")));

            Object.Destroy(barrel);
            Commands.Execute("key C");
            // Saving after the destroy drops the barrel's entry, so the next session's load spawns
            // nothing.
            Assert.DoesNotContain(key, File.ReadAllText(SlotFile("Slot_0")));

            Programs.Start("game");
            Commands.Execute("key V");
            Assert.Equal(0, GameObject.Find("Dynamically Loaded Objects").transform.childCount);
        }
    }
}
