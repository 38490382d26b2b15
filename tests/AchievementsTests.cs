/*
 * Each test starts the game program and drives it through host commands (click, wait, key) or
 * calls the static achievements manager directly. It then checks the runtime achievement list, the
 * popup and menu texts, and the files written under the data path. State reduces an achievement to
 * "unlocked/progress", so one string compares both. Raised collects the IDs an event asset sends.
 * The local save is AchievementsLocal.sav. The Steam folder beside it holds achievements.json,
 * which maps each achievement ID to an unlocked flag, and the remote folder that cloud saves are
 * copied into.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using JG_Lib.Achievments;
using JG_Lib.CrossPlatform;
using JG_Lib.Utility;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using M = JG_Lib.Achievments.JG_AchievementsManager;

namespace Game.Tests
{
    /// <summary>The achievements, their popup and menu, and the Steam bridge, as the game program builds them.</summary>
    public class AchievementsTests : EngineTest
    {
        /// <summary>
        /// Gems has a target of three, as its popup shows "(1/3)" after one gem. Progress alone
        /// never unlocks Trophy, as the progress test further down shows.
        /// </summary>
        const string Trophy = GameProgram.TrophyAchievement, Gems = GameProgram.GemsAchievement;

        /// <summary>
        /// List.Find gives null for an unknown ID, so State on such an ID throws a
        /// NullReferenceException.
        /// </summary>
        static JG_Achievement Ach(string id) => M.instance.AchievmentsListRuntime.Find(a => a.AchievementID == id);

        static string State(string id) => $"{Ach(id).UnlockedStatus}/{Ach(id).ProgressCurrent}";

        string LocalFile => Path.Combine(DataPath, "AchievementsLocal.sav");

        string SteamFile(string name) => Path.Combine(DataPath, "Steam", name);

        /// <summary>The IDs raised by one of the manager's event assets.</summary>
        static List<string> Raised(string eventField)
        {
            // Only events raised after this call land in the list, so each test subscribes before
            // it calls the manager.
            var raised = new List<string>();
            ((JG_GameEventAchievement)Engine.GetField(M.instance, eventField)).Connect(a => raised.Add(a.AchievementID));
            return raised;
        }

        /// <summary>
        /// The popup and menu labels are TextMeshPro components, not the UI Text class from the
        /// stubs.
        /// </summary>
        static string Text(string name) => GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;

        [Fact]
        public void ReactionsUnlockAddProgressAndLockAndTheStateComesBackOnTheNextStart()
        {
            Programs.Start("game");
            Assert.Equal("False/0", State(Trophy));

            Commands.Execute("click Trophy");
            Assert.Equal("True/0", State(Trophy));
            for (int i = 0; i < 3; i++) Commands.Execute("click Gem");
            // Broken Trophy locks the trophy again. Three gem clicks reach the Gems target of
            // three, so Gems ends unlocked with progress 3.
            Commands.Execute("click Broken Trophy");
            Assert.Equal("False/0", State(Trophy));
            Assert.Equal("True/3", State(Gems));

            // Deleting the Steam unlock file leaves the local save as the only place the restart
            // can take the state from.
            File.Delete(SteamFile("achievements.json"));
            Programs.Start("game");
            Assert.Equal("False/0", State(Trophy));
            Assert.Equal("True/3", State(Gems));
        }

        [Fact]
        public void APopupShowsForAWhileAndTheMenuListsTheTilesAndFillsTheDetailsOnAClick()
        {
            Programs.Start("game");
            Commands.Execute("click Trophy");
            Assert.Equal("Trophy Hunter", Text("Popup Title"));
            Assert.Equal("You found the trophy.", Text("Popup Description"));
            // After 4.5 seconds the popup is gone from the shown scene, so it stays up for less
            // than that.
            Commands.Execute("wait 4.5");
            Assert.DoesNotContain("Popup Title", Commands.Show());

            Commands.Execute("click Achievements");
            // The unlocked list is reached with Transform.Find on the menu. In Unity,
            // Transform.Find, unlike GameObject.Find, also returns children that are inactive.
            Transform all = GameObject.Find("All List").transform, unlocked = GameObject.Find("Achievements Menu").transform.Find("Unlocked List");
            // Tiles are named after the achievement titles and come in list order. The unlocked
            // list holds only the trophy unlocked above.
            Assert.Equal(new[] { "Trophy Hunter", "Gem Collector" }, all.Cast<Transform>().Select(t => t.name));
            Assert.Equal(new[] { "Trophy Hunter" }, unlocked.Cast<Transform>().Select(t => t.name));
            // Opening the menu fills the details with the first tile before any tile is clicked.
            // An unlocked achievement shows its UnlockedImage.
            Assert.Equal("You found the trophy.", Text("Achievement Description"));
            var icon = GameObject.Find("Achievement Icon").GetComponent<Image>();
            Assert.Same(Ach(Trophy).UnlockedImage, icon.sprite);

            Commands.Execute("click Gem Collector");
            Assert.Equal("Gem Collector", Text("Achievement Title"));
            Assert.Equal("Collect three gems.", Text("Achievement Description"));
            // Gems is still locked, so the same icon switches to its LockedImage.
            Assert.Same(Ach(Gems).LockedImage, icon.sprite);

            // Switching to the unlocked tab hides the full list. A tile clicked there fills the
            // same details panel.
            Commands.Execute("click Unlocked Achievements");
            Assert.False(all.gameObject.activeSelf);
            Commands.Execute("click Trophy Hunter");
            Assert.Equal("Trophy Hunter", Text("Achievement Title"));
        }

        [Fact]
        public void AProgressPopupTellsTheProgressWhileLockedAndAReactionWithNoIdEndsDone()
        {
            Programs.Start("game");
            Commands.Execute("click Gem");
            Assert.Equal("Gem Collector", Text("Popup Title"));
            // While the achievement is locked, the popup appends current/target progress to the
            // description.
            Assert.Equal("Collect three gems. (1/3)", Text("Popup Description"));
            Assert.Same(Ach(Gems).LockedImage, GameObject.Find("Popup Icon").GetComponent<Image>().sprite);

            var gem = GameObject.Find("Gem");
            // With an empty achievement ID on the gem's reaction, the reaction still finishes
            // rather than staying stuck, and progress stays at 1.
            gem.GetComponent<R_AchievementsControl>().achievement = "";
            Commands.Execute("click Gem");
            // The short wait lets the reaction collection finish before IsRunning is read.
            Commands.Execute("wait 0.1");
            Assert.False(gem.GetComponent<JG_Lib.Interaction_System.ReactionCollection>().IsRunning);
            Assert.Equal("False/1", State(Gems));
        }

        [Fact]
        public void SteamGetsTheUnlocksAndTheSlotsAndGivesItsUnlocksBackOnTheNextStart()
        {
            Programs.Start("game");
            var controller = JG_CrossPlatformController.instance;
            Assert.True(controller.IsInitialized);
            Assert.IsType<JG_SteamController>(controller.GetActivePlatform);

            Commands.Execute("click Trophy");
            Commands.Execute("click Gem");
            // Each unlock or lock is written to the Steam file straight away, keyed by achievement
            // ID.
            Assert.True((bool)JObject.Parse(File.ReadAllText(SteamFile("achievements.json")))[Trophy]);
            Commands.Execute("click Broken Trophy");
            Assert.False((bool)JObject.Parse(File.ReadAllText(SteamFile("achievements.json")))[Trophy]);
            // Unlocking the trophy again leaves Steam holding it as unlocked before the restart
            // below.
            Commands.Execute("click Trophy");

            Commands.Execute("key C");
            Commands.Execute("click Save To Cloud");
            // After key C and the Save To Cloud click, the remote folder holds exactly one file,
            // with the same text as the local Slot_0.sav.
            Assert.Equal(File.ReadAllText(Path.Combine(DataPath, "Slot_0.sav")), File.ReadAllText(SteamFile("remote/Slot_0")));
            Assert.Single(Directory.GetFiles(SteamFile("remote")));

            // With every AchievementsLocal file gone, the restart rebuilds the state from Steam.
            // The trophy comes back unlocked, but the gem progress of 1 is lost because the Steam
            // file holds only unlock flags. A new local save is written during start.
            foreach (var f in Directory.GetFiles(DataPath, "AchievementsLocal*")) File.Delete(f);
            Programs.Start("game");
            Assert.Equal("True/0", State(Trophy));
            Assert.Equal("False/0", State(Gems));
            Assert.True(File.Exists(LocalFile));
        }

        [Fact]
        public void ProgressReachingItsTargetUnlocksOnceAndOnlyProgressAchievementsUnlockSo()
        {
            Programs.Start("game");
            var changed = Raised("E_onAchievementChanged");
            var unlocked = Raised("E_onAchievementUnlocked");

            // 2 is below the target of 3, so Gems stays locked and nothing is raised as unlocked.
            M.AddProgress(Gems, 2);
            Assert.Equal("False/2", State(Gems));
            Assert.Empty(unlocked);
            // 2 + 2 = 4 passes the target. Progress is kept at 4, not capped at 3, and Gems
            // unlocks.
            M.AddProgress(Gems, 2);
            Assert.Equal("True/4", State(Gems));
            // Once Gems is unlocked, further progress is ignored and raises no change event, which
            // is why changed holds Gems only twice.
            M.AddProgress(Gems, 1);
            Assert.Equal("True/4", State(Gems));
            Assert.Equal(new[] { Gems, Gems }, changed);
            Assert.Equal(new[] { Gems }, unlocked);

            // SetProgress on an unlocked achievement changes the number but does not lock it.
            M.SetProgress(Gems, 0);
            Assert.Equal("True/0", State(Gems));
            M.LockAchievement(Gems);
            // After a lock, setting progress to the target unlocks again and raises a second
            // unlock. Trophy has no target, so 5 leaves it locked.
            M.SetProgress(Gems, 3);
            Assert.Equal("True/3", State(Gems));
            M.SetProgress(Trophy, 5);
            Assert.Equal("False/5", State(Trophy));
            Assert.Equal(new[] { Gems, Gems }, unlocked);
        }

        [Fact]
        public void UnlockRaisesOnlyOnAChangeLockAlwaysAndResetClearsTheStateAndItsFile()
        {
            Programs.Start("game");
            var unlocked = Raised("E_onAchievementUnlocked");
            var locked = Raised("E_onAchievementLocked");

            // Unlock raises only when the state changes, so two calls give one event. Lock raises
            // on every call, locked or not. An unknown ID raises nothing and does not throw.
            M.UnlockAchievement(Trophy);
            M.UnlockAchievement(Trophy);
            M.LockAchievement(Trophy);
            M.LockAchievement(Trophy);
            M.UnlockAchievement("NO_SUCH_ID");
            Assert.Equal(new[] { Trophy }, unlocked);
            Assert.Equal(new[] { Trophy, Trophy }, locked);

            M.UnlockAchievement(Trophy);
            M.AddProgress(Gems, 1);
            // Reset returns each achievement to locked with no progress, deletes the local save,
            // and raises no unlock events.
            M.ResetAchievements();
            Assert.Equal("False/0", State(Trophy));
            Assert.Equal("False/0", State(Gems));
            Assert.False(File.Exists(LocalFile));
            Assert.Equal(new[] { Trophy, Trophy }, unlocked);
        }

        [Fact]
        public void TheSaveKeepsKnownIdsOnlyAndThePlatformOverridesUnlocksButNotProgress()
        {
            Programs.Start("game");
            M.AddProgress(Gems, 2);
            M.UnlockAchievement(Trophy);
            // The local save now has Gems at 2 and Trophy unlocked. An entry for an ID the game
            // does not define is added to it by hand.
            var saved = JObject.Parse(File.ReadAllText(LocalFile));
            ((JArray)saved["AchievmentsMan"]["Achievements"]).Add(JObject.FromObject(new { AchievementID = "OLD", UnlockedStatus = true, ProgressCurrent = 9 }));
            File.WriteAllText(LocalFile, saved.ToString());

            // Zeroing progress in memory shows that the 2 read back below comes from the file.
            Ach(Gems).ProgressCurrent = 0;
            M.LoadFromDisk();
            Assert.Equal("False/2", State(Gems));
            // Loading keeps only IDs already in the runtime list, so OLD is dropped.
            Assert.DoesNotContain(M.instance.AchievmentsListRuntime, a => a.AchievementID == "OLD");

            // Platform data sets unlock flags both ways: Trophy is locked, and Gems is unlocked
            // below its target. It leaves progress alone, ignores the unknown OTHER, and writes
            // the local save again.
            var platform = new StringBoolKeyValuePair();
            platform[Trophy] = false;
            platform[Gems] = true;
            platform["OTHER"] = true;
            M.instance.UpdateAchievementsByPlatformData(platform);
            Assert.Equal("False/0", State(Trophy));
            Assert.Equal("True/2", State(Gems));
            Assert.Equal(2, M.instance.AchievmentsListRuntime.Count);
            var written = JObject.Parse(File.ReadAllText(LocalFile))["AchievmentsMan"]["Achievements"];
            // The rewritten save lists Trophy, then Gems, in the runtime list's order.
            Assert.Equal(new[] { false, true }, written.Select(a => (bool)a["UnlockedStatus"]));
        }
    }
}
