/*
 * Saves a BarredSlider's value as a setting and restores it by converting the stored data to a
 * float before applying it to the slider.
 */
using Honor.UI;
using JG_Lib.Saving;
using UnityEngine;

namespace Honor.Saving
{
    [RequireComponent(typeof(BarredSlider))]
    public class S_BarredSlider : SettingSavable
    {
        private BarredSlider slider => GetComponent<BarredSlider>();
        public override object CaptureState()
        {
            return slider.GetVal();
        }

        public override void RecoverState(object data)
        {
            var val = FileSaver.JToObject<float>(data);
            slider.SetValTo(val);
        }
    }
}
