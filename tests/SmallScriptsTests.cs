/*
 * Exercises several small UI and AI helper scripts by creating them on new GameObjects, setting
 * their serialized fields by name through Engine.SetField, and stepping the engine one 60 fps
 * frame at a time. The first test builds a skip-mode tester, a ten-bar slider and a combat-spot
 * tester inside one Engine.Build. It then drives them with key presses and direct method calls.
 * The second test drives a dropdown sample and a phone-number validator created outside
 * Engine.Build, and both tests read results straight off the components.
 */
using Honor.UI;
using JG_Lib.AI;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The small testers and samples: SkipModeTester, BarredSliderTester, AICombatDataTester,
    /// UnitType, DropdownSample and TMP_PhoneNumberValidator.</summary>
    public class SmallScriptsTests : EngineTest
    {
        /// <summary>
        /// One frame at 60 fps. Each key press below is held for one Frame and released for the
        /// next, so the key-down and the key-up each land on their own frame.
        /// </summary>
        static void Frame() => Engine.Step(1f / 60);

        [Fact]
        public void TestersShowTheSkipModeIconStepTheBarredSliderAndTakeACombatSpot()
        {
            GameObject autoplay = null, butterfly = null, target = null;
            BarredSlider slider = null;
            AICombatDataTester attacker = null;
            var skipMode = ScriptableObject.CreateInstance<Var_int>();
            // With SkipMode.auto, the test expects the autoplay icon to be active and the
            // butterfly icon inactive after the first frame.
            skipMode.Value = (int)SkipMode.auto;
            Engine.Build(() =>
            {
                var tester = new GameObject("SkipModeTester").AddComponent<SkipModeTester>();
                Engine.SetField(tester, "autoplayIcon", autoplay = new GameObject("Autoplay"));
                Engine.SetField(tester, "butterflyIcon", butterfly = new GameObject("Butterfly"));
                Engine.SetField(tester, "skipModeCurrent", skipMode);

                slider = new GameObject("Slider").AddComponent<BarredSlider>();
                // Ten BarredSliderUnit children under the slider. The test expects 0.2 after one
                // PageUp, and 0.1 after three PageDown presses from there, not a value below it.
                for (int i = 0; i < 10; i++) new GameObject("Bar" + i, typeof(BarredSliderUnit)).transform.SetParent(slider.transform);
                slider.gameObject.AddComponent<BarredSliderTester>();

                target = new GameObject("Target");
                // The target sits 10 units along x. ShowPosition is expected to put the attacker
                // 3.5 units from it, and ReleasePosition to return it to the origin.
                target.transform.position = new Vector3(10, 0, 0);
                attacker = new GameObject("Attacker").AddComponent<AICombatDataTester>();
                Engine.SetField(attacker, "combatDataTransform", target.AddComponent<AICombatDataCircle>());
            });
            Frame();
            Assert.True(autoplay.activeSelf);
            Assert.False(butterfly.activeSelf);

            Engine.SetKey(KeyCode.PageUp, true);
            Frame();
            Engine.SetKey(KeyCode.PageUp, false);
            Frame();
            // Precision 4 compares to four decimal places, which absorbs float rounding in the
            // slider's value.
            Assert.Equal(0.2f, slider.GetVal(), 4);
            for (int i = 0; i < 3; i++)
            {
                Engine.SetKey(KeyCode.PageDown, true);
                Frame();
                Engine.SetKey(KeyCode.PageDown, false);
                Frame();
            }
            Assert.Equal(0.1f, slider.GetVal(), 4);

            attacker.ShowPosition();
            Assert.Equal(3.5f, Vector3.Distance(attacker.transform.position, target.transform.position), 4);
            attacker.ReleasePosition();
            Assert.Equal(Vector3.zero, attacker.transform.position);

            var unitTypes = new GameObject("Units").AddComponent<UnitTypesTest>();
            var picked = (UnitType)Engine.GetField(unitTypes, "unitType");
            // 0b011 sets bits 0 and 1 of selections. The test expects DoesOverlap(1) to be true
            // and DoesOverlap(2) to be false, with possiblities listing five entries.
            Engine.SetField(picked, "selections", 0b011);
            Assert.True(picked.DoesOverlap(1));
            Assert.False(picked.DoesOverlap(2));
            Assert.Equal(new[] { "Player", "Ai", "projectile", "weepon", "other" }, picked.possiblities);
        }

        [Fact]
        public void DropdownSampleReportsTheChoicesAndThePhoneValidatorFormatsTheNumber()
        {
            var sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
            var text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            var plain = new GameObject("Plain").AddComponent<TMP_Dropdown>();
            var placeholder = new GameObject("Placeholder").AddComponent<TMP_Dropdown>();
            foreach (var d in new[] { plain, placeholder }) d.options.AddRange(new[] { new TMP_Dropdown.OptionData("A"), new TMP_Dropdown.OptionData("B") });
            Engine.SetField(sample, "text", text);
            Engine.SetField(sample, "dropdownWithoutPlaceholder", plain);
            Engine.SetField(sample, "dropdownWithPlaceholder", placeholder);
            // Value -1 leaves the placeholder dropdown without a choice, which the sample reports
            // as an error instead of listing values.
            placeholder.value = -1;
            sample.OnButtonClick();
            Assert.Equal("Error: Please make a selection", text.text);
            plain.value = 1;
            placeholder.value = 0;
            sample.OnButtonClick();
            // With both dropdowns set, the text lists the plain dropdown's index, then the
            // placeholder's, joined by " - ".
            Assert.Equal("Selected values:\n1 - 0", text.text);

            var phone = new GameObject("Phone").AddComponent<TMP_InputField>();
            phone.inputValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
            // EndEdit passes the string through the validator. Ten digits come back grouped as
            // "(area) exchange-line".
            phone.EndEdit("5551234567");
            Assert.Equal("(555) 123-4567", phone.text);
            // The letter is dropped, and the three digits that remain fill only the area-code
            // group, which keeps its trailing space.
            phone.EndEdit("55a5");
            Assert.Equal("(555) ", phone.text);
        }
    }
}
