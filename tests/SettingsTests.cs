/*
 * Tests the settings menu the game program builds: which settings survive a restart, with or
 * without Apply, the reset of the difficulty, the switch to Arabic texts and fonts, and
 * keyboard-like navigation through input axes. Widgets are found by object name, and saved values
 * are read from the private variable fields of each row's SettingSavable. Restart shuts the engine
 * down before starting again, so what was saved is read back.
 */
using System.Collections.Generic;
using System.Linq;
using Honor.Saving;
using Honor.UI;
using Host;
using JG_Lib.Utility;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The settings menu, its language and its menu navigation, as the game program builds them.</summary>
    public class SettingsTests : EngineTest
    {
        static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
        static string Text(string name) => Get<RTLTextMeshPro>(name).text;
        /// <summary>
        /// Each row is expected to hold exactly one SettingSavable; its private variable field is
        /// read by reflection.
        /// </summary>
        static T Var<T>(string row, string field) => (T)Engine.GetField(GameObject.Find(row).GetComponents<SettingSavable>().Single(), field);

        /// <summary>Starts the game and runs past the frames in which the widgets hold their events back.</summary>
        static void Start()
        {
            Programs.Start("game");
            Engine.Run(0.2f);
        }

        /// <summary>The player closes the game, then starts it again.</summary>
        static void Restart()
        {
            Engine.Shutdown();
            Start();
        }

        static void Run(params string[] commands)
        {
            foreach (var c in commands) Assert.Null(Commands.Execute(c));
        }

        [Fact]
        public void SettingsAreSavedAndTheNextStartRestoresThem()
        {
            Start();
            Assert.Equal("Full Screen", Text("FullScreenModeText"));
            Assert.Equal("Best Visuals", Text("GFXTunerText"));
            Assert.Equal(0.75f, Get<BarredSlider>("SFXVol").GetVal());

            Run("click SFXVol2", "click QualityPrev", "click FullScreenModeNext", "click SkipModeNext", "click TextSpeed8", "click ShowHints");
            Get<Slider>("Difficulty").value = 2;
            Engine.Run(0.1f);
            Restart();
            // Nothing was applied, yet quality, skip mode, text speed, hints and difficulty return
            // as changed; only the volume reverts to 0.75.
            Assert.Equal(0.75f, Get<BarredSlider>("SFXVol").GetVal());
            Assert.Equal("Ultra", Text("QualityText"));
            Assert.Equal("Auto", Text("SkipModeText"));
            Assert.Equal(1, Var<Var_int>("SkipMode", "skipMode").Value);
            Assert.Equal(0.8f, Var<Var_float>("TextSpeed", "textSpeed").Value, 4);
            Assert.False(Var<Var_bool>("ShowHints", "showHints").Value);
            Assert.Equal(2, Get<Slider>("Difficulty").value);
            Assert.Equal(2, Var<Var_int>("Difficulty", "gameDifficulty").Value);
            // Untouched settings keep their defaults: the frame rate variable -1 and the autoplay
            // delay 1.
            Assert.Equal(-1, Var<Var_int>("TargetFrameRate", "targetFrameRateVar").Value);
            Assert.Equal(1f, Var<Var_float>("AutoplayDelay", "delayTime").Value, 4);

            Run("click SFXVol2", "click QualityPrev", "click FullScreenModeNext", "click Apply");
            Restart();
            Assert.Equal(0.5f, Get<BarredSlider>("SFXVol").GetVal());
            // After Apply, all three return: volume 0.5, quality one step below Ultra, and
            // Borderless.
            Assert.Equal("Very High", Text("QualityText"));
            Assert.Equal("Borderless", Text("FullScreenModeText"));

            // The game did not close: the next start sets the defaults again.
            Start();
            Assert.Equal(0.75f, Get<BarredSlider>("SFXVol").GetVal());
            Assert.Equal("Full Screen", Text("FullScreenModeText"));
            Assert.Equal("Read Lines Only", Text("SkipModeText"));
        }

        [Fact]
        public void AResetGivesTheDifficultyItsFirstOptionWithoutWarnings()
        {
            Start();
            Get<Slider>("Difficulty").value = 2;
            var warnings = new List<string>();
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Warning) warnings.Add(text); };
            SettingsSaver.instance.ResetToDefaults();
            Assert.Equal(0, Get<Slider>("Difficulty").value);
            Assert.Empty(warnings);
        }

        [Fact]
        public void ChoosingArabicLocalizesTheTextsAndTheirFonts()
        {
            Start();
            Run("click LangNext");
            // The switch shows the new language, but texts change only on Apply.
            Assert.Equal("العربية", Text("LangText"));
            Assert.Equal("Language", Text("LangLabel"));

            Run("click Apply");
            var shown = Commands.Show();
            // Commands.Show lists shown objects as "name: text"; the Arabic title appears and the
            // English one is not listed.
            foreach (var line in new[] { "LangLabel: اللغة", "SettingsTitle: الإعدادات", "QualityText: فائقة", "TargetFrameRateText: غير محدود", "GameTitleAr: شرف", "Hint: الأسهم" })
                Assert.Contains(line, shown);
            Assert.DoesNotContain("GameTitleEn", shown);
            Assert.Equal("NotoNaskhArabic SDF", Get<RTLTextMeshPro>("LangLabel").font.name);
            Assert.Equal(HorizontalAlignmentOptions.Right, Get<RTLTextMeshPro>("LangLabel").horizontalAlignment);

            Restart();
            // The language survives a restart; choosing the previous one and applying restores
            // English texts and font.
            Assert.Contains("LangLabel: اللغة", Commands.Show());
            Run("click LangPrev", "click Apply");
            Assert.Equal("Sound Effects", Text("SFXVolLabel"));
            Assert.Equal("LiberationSans SDF", Get<RTLTextMeshPro>("SFXVolLabel").font.name);
            Assert.Contains("GameTitleEn: Honor", Commands.Show());
        }

        /// <summary>
        /// Takes the single Show line ending with "Selected: &gt;" and returns what precedes the
        /// marker.
        /// </summary>
        static string Selected() => Commands.Show().Split('\n').Where(l => l.EndsWith("Selected: >")).Select(l => l.Substring(0, l.Length - "Selected: >".Length)).Single();

        static void Press(string axis, int value = 1)
        {
            // Sets the axis, then back to 0, and runs 0.25 s, making one press.
            Run($"axis {axis} {value}", $"axis {axis} 0");
            Engine.Run(0.25f);
        }

        [Fact]
        public void TheMenuMovesOnTheAxesSubmitsOnAcceptAndTakesMouseClicks()
        {
            Start();
            var raised = new List<string>();
            GameProgram.RequestOpenMenu.Connect(_ => raised.Add("open"));
            GameProgram.RequestBackInput.Connect(_ => raised.Add("back"));
            Press("Back");
            Press("Accept");
            // Before the menu is opened, Back and Accept raise nothing.
            Assert.Empty(raised);

            Press("CleanOpenMenu");
            Assert.Equal(new[] { "open" }, raised);
            Assert.Equal("SettingsButton", Selected());
            Press("Accept");
            // Accept on the settings button enters the menu at its first row, Lang.
            Assert.Equal("Lang", Selected());
            Press("Horizontal");
            Assert.Equal("العربية", Text("LangText"));
            Press("Vertical", -1);
            Press("Horizontal", -1);
            // Vertical -1 moves down to SFXVol, and Horizontal -1 lowers it a quarter, from 0.75
            // to 0.5.
            Assert.Equal("SFXVol", Selected());
            Assert.Equal(0.5f, Get<BarredSlider>("SFXVol").GetVal());

            Run("click AutoplayDelay3");
            // A mouse click on a bar also moves the selection to its row.
            Assert.Equal("AutoplayDelay", Selected());
            Run("click Apply");
            Engine.Run(0.25f);
            Assert.Equal("Apply", Selected());
            Assert.Equal("اللغة", Text("LangLabel"));
            Press("Vertical", 1);
            Press("Horizontal", 1);
            // Vertical 1 from Apply reaches Difficulty, and Horizontal 1 raises it from 0 to 1.
            Assert.Equal("Difficulty", Selected());
            Assert.Equal(1, Get<Slider>("Difficulty").value);
            Press("Vertical", -1);
            Press("Vertical", -1);
            Assert.Equal("Apply", Selected());

            Press("CleanOpenMenu");
            Press("Back");
            // The second CleanOpenMenu, with the menu already open, raises nothing; Back raises
            // "back" and returns the selection to the settings button.
            Assert.Equal(new[] { "open", "back" }, raised);
            Assert.Equal("SettingsButton", Selected());
            Run("click SettingsButton");
            Assert.Equal("Lang", Selected());
        }

        [Fact]
        public void SwitchesWrapAndBarredSlidersStepWithTheirEventsLate()
        {
            Programs.Start("game");
            Run("click SkipModeNext");
            Engine.Run(0.2f);
            Assert.Equal("Auto", Text("SkipModeText"));
            // Clicked before the widgets send their events, so the text changes but the variable
            // stays 0.
            Assert.Equal(0, Var<Var_int>("SkipMode", "skipMode").Value);

            Run("click TargetFrameRateNext");
            // Next from Uncapped lands on 20, and Prev returns to Uncapped.
            Assert.Equal("20", Text("TargetFrameRateText"));
            Assert.Equal(20, Var<Var_int>("TargetFrameRate", "targetFrameRateVar").Value);
            Run("click TargetFrameRatePrev");
            Assert.Equal("Uncapped", Text("TargetFrameRateText"));

            Run("click FullScreenModeNext");
            Assert.Equal("", Text("ResolutionText"));
            Assert.False(Get<Button>("ResolutionNext").interactable);
            Run("click FullScreenModeNext");
            Assert.Equal("1920x1080", Text("ResolutionText"));

            var bars = Get<BarredSlider>("AutoplayDelay");
            var delay = Var<Var_float>("AutoplayDelay", "delayTime");
            Run("click AutoplayDelay4");
            Assert.Equal(0.4f, bars.GetVal(), 4);
            // The bar is 0.4 at once, but the delay stays 1 until the event arrives three frames
            // later as 4.
            Assert.Equal(1f, delay.Value, 4);
            Engine.Run(3 / 60f);
            Assert.Equal(4f, delay.Value, 4);
            bars.SetValTo(0.96f);
            // 0.96 is stored as 1.
            Assert.Equal(1f, bars.GetVal(), 4);
            bars.MoveBy(1);
            bars.SetValTo(0.55f);
            // The test expects the value to stay at 1 after MoveBy(1) at the top and
            // SetValTo(0.55).
            Assert.Equal(1f, bars.GetVal(), 4);
            for (int i = 0; i < 12; i++) bars.MoveBy(-1);
            // Twelve steps of 0.1 down from 1 would reach -0.2, but the value stops at 0.1.
            Assert.Equal(0.1f, bars.GetVal(), 4);
        }
    }
}
