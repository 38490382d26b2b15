/*
 * Connects a MenuSelectable to a BarredSlider on the same object. Horizontal menu input moves the
 * slider one unit per event, in the direction of the input's sign. A mouse click on the slider
 * selects the menu entry.
 */
using Honor.UI;
using UnityEngine;

namespace Honor.UI
{
    [RequireComponent(typeof(MenuSelectable))]
    [RequireComponent(typeof(BarredSlider))]
    public class MenuBarredSliderSelectable : MonoBehaviour
    {
        
        private BarredSlider slider;
        
        private MenuSelectable selectable;
        
        private void Awake()
        {
            selectable = GetComponent<MenuSelectable>();
            slider = GetComponent<BarredSlider>();
            selectable.onXInput.AddListener(OnXInput);
            slider.onValSetByMouse += OnValSetByMouse;
        }
        
        private void OnValSetByMouse() => selectable.SelectByMouse(null);

        private void OnXInput(int val)
        {
            // Zero input is ignored. Any positive value steps by +1 and any negative value by -1,
            // so an input of 3 still moves one unit.
            if (Mathf.Approximately(val, 0))return;
            int dir = (int)Mathf.Sign(val);
            slider.MoveBy(dir);
        }
        
    }
}
