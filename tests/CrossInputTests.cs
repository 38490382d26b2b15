/*
 * Tests of the cross-device input helpers. GW_CrossInputManager works out which device is in use
 * from held keys and buttons and raises a change event. A GW_CrossInput reads a different axis for
 * each device. GW_CrossInputMultiClick sorts presses of an axis or of listed buttons into single
 * and multi clicks by their spacing.
 */
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class CrossInputTests : EngineTest
    {
        [Fact]
        public void TheDeviceInUseIsDetectedAndPicksItsOwnAxis()
        {
            var changes = new List<string>();
            System.Action<GW_InputDevice, GW_InputDevice> onChanged = (from, to) => changes.Add(from + ">" + to);
            // The event is static, so the handler is removed in finally to keep later tests from
            // adding to this list.
            GW_CrossInputManager.E_onInputDeviceChanged += onChanged;
            try
            {
                var jump = ScriptableObject.CreateInstance<Var_GW_CrossInput>();
                // The values read are the negatives of the axes set, so this input inverts them.
                // On keyboard it reads Jump, and on a controller it reads Controller_Jump.
                jump.Value = new GW_CrossInput("Jump", true);
                Engine.SetAxis("Jump", 1f);
                Engine.SetAxis("Controller_Jump", 0.25f);
                Engine.Step(1 / 60f);
                Assert.Equal(-1f, jump.Value.GetAxis());

                Engine.SetKey(KeyCode.JoystickButton0, true);
                // Holding a joystick button for 0.2 s switches the device to Controller, and a
                // keyboard key later switches it back.
                Engine.Run(0.2f);
                Assert.Equal(GW_InputDevice.Controller, GW_CrossInputManager.GetInputDevice());
                Assert.Equal(-0.25f, jump.Value.GetAxis());

                Engine.SetKey(KeyCode.JoystickButton0, false);
                Engine.SetKey(KeyCode.A, true);
                Engine.Run(0.2f);
                Assert.Equal(new[] { "MouseKeyboard>Controller", "Controller>MouseKeyboard" }, changes);
                Assert.Equal(-1f, jump.Value.GetAxis());
            }
            finally { GW_CrossInputManager.E_onInputDeviceChanged -= onChanged; }
        }

        [Fact]
        public void TwoClicksCloseTogetherMakeAMultiClickAndSlowOnesStaySingle()
        {
            var calls = new List<string>();
            UnityEngine.UI.Button button = null;
            Engine.Build(() =>
            {
                var clicker = new GameObject("Skip").AddComponent<GW_CrossInputMultiClick>();
                button = new GameObject("SkipButton").AddComponent<UnityEngine.UI.Button>();
                // buttonsToClick is private, so the button list is set by field name.
                Engine.SetField(clicker, "buttonsToClick", new List<UnityEngine.UI.Button> { button });
                clicker.onSingleClick = new UnityEvent();
                clicker.onMultiClick = new UnityEvent();
                clicker.onSingleClick.AddListener(() => calls.Add("single"));
                clicker.onMultiClick.AddListener(() => calls.Add("multi"));
            });
            void Click(float thenWait)
            {
                // A one-frame pulse of the skip axis makes one click, and the given time then
                // passes before the next one.
                Engine.SetAxis("TextSkipInput", 1f);
                Engine.Step(1 / 60f);
                Engine.SetAxis("TextSkipInput", 0f);
                Engine.Run(thenWait);
            }

            // Clicks 0.1 s apart give a single followed by a multi. Clicks 0.5 s apart below give
            // two singles.
            Click(0.1f);
            Click(0.5f);
            Assert.Equal(new[] { "single", "multi" }, calls);
            Click(0.5f);
            Click(0.5f);
            Assert.Equal(new[] { "single", "multi", "single", "single" }, calls);

            // The listed buttons count the same way.
            button.onClick.Invoke();
            Engine.Run(0.1f);
            button.onClick.Invoke();
            Engine.Run(0.5f);
            Assert.Equal(new[] { "single", "multi", "single", "single", "single", "multi" }, calls);
        }
    }
}
