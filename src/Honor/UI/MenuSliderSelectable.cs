using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Doozy.Engine;

namespace Honor.UI
{
    [RequireComponent(typeof(MenuSelectable))]
    [RequireComponent(typeof(Slider))]
    // certain selectable type, that reacts to horizontal/vertical input and adds it to the slider
    // for controllers and keyboards
    // for mouse use, we register for that OnValChange, and when the mouse changes the slider, we take that val change as a mouse input
    // you also need to implement your own reaction to slider changes
    public class MenuSliderSelectable : MonoBehaviour
    {
        Slider slider;
        MenuSelectable selectable;

        void Awake()
        {
            selectable = GetComponent<MenuSelectable>();
            slider = GetComponent<Slider>();


            selectable.onXInput.AddListener(OnXInput);
            slider.onValueChanged.AddListener(OnValSetByMouse);
        }

        /// <summary>
        /// Any value change, including one made by OnXInput, is treated as a mouse selection of
        /// this item.
        /// </summary>
        private void OnValSetByMouse(float sliderValue)
        {
            selectable.SelectByMouse(null);
        }

        private void OnXInput(int val)
        {
            // A zero input is ignored, so the slider is only moved when a direction is actually
            // pressed.
            if (Mathf.Approximately(val, 0f))
                return;
            // Only the sign of the input is kept, so each press moves the slider by exactly one
            // unit, whatever its size.
            int dir = (int)Mathf.Sign(val);

            slider.value += dir;
        }
    }
}
