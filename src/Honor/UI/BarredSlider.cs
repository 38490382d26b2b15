/*
 * Discrete slider made of child BarredSliderUnit objects, each worth one equal step of maxVal.
 * Values arrive through clicks, MoveBy steps or SetValTo, which snaps to the unit within
 * externalSetCloseness. Each route ends in SetNewValByUnit, which records the unit and reports its
 * value through onValUpdated after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Honor.UI
{
    public class BarredSlider : MonoBehaviour
    {
        [SerializeField]private float maxVal = 1;
        [SerializeField] private int startOnStep = 1;
        [SerializeField] private float externalSetCloseness = 0.05f;
        public FloatUnityEvent onValUpdated;
        public event Action onValSetByMouse;
        private BarredSliderUnit[] units;
        private Dictionary<BarredSliderUnit, float> unitToVal;
        private BarredSliderUnit lastUnit;
        private bool wasInit = false;
        private void Awake()
        {
            Init();
        }

        private void OnEnable()
        {
            // Reports the selected value again on re-enable, because reports are not scheduled
            // while the object is inactive.
            if (lastUnit != null)
            {
                SetNewValByUnit(lastUnit);
            }
        }

        /// <summary>
        /// Picks the first unit in child order whose value lies within externalSetCloseness. If
        /// none is close enough, nothing changes.
        /// </summary>
        public void SetValTo(float f)
        {
            Init();
            foreach (var u in unitToVal)
            {
                if (Mathf.Abs(f - u.Value) < externalSetCloseness)
                {
                    SetNewValByUnit(u.Key);
                    return;
                }
            }
        }

        public float GetVal()
        {
            Init();
            // Needs a selected unit; with lastUnit still null, the dictionary lookup throws.
            return unitToVal[lastUnit];
        }

        public void MoveBy(int dir)
        {
            Init();
            int resultVal = 0;
            int currentVal = 0;
            // With nothing selected, stepping starts from index 0, so MoveBy(1) selects the second
            // unit.
            if (lastUnit)
            {
                currentVal = units.ToList().IndexOf(lastUnit);
            }
            resultVal = currentVal + dir;
            resultVal = Mathf.Clamp(resultVal, 0, units.Length - 1);
            // Clamped at both ends, and no update is sent when the index stays the same.
            if(resultVal==currentVal)return;
            SetNewValByUnit(units[resultVal]);
        }
        private void OnUnitClicked(BarredSliderUnit unit)
        {
            // Mouse listeners are notified before the value changes.
            onValSetByMouse?.Invoke();
            SetNewValByUnit(unit);
        }

        private void SetNewValByUnit(BarredSliderUnit unit)
        {
            lastUnit = unit;
            float val = unitToVal[unit];
            if (gameObject.activeInHierarchy)
            {
                // The value is reported through InvokeDelayed with 3, and only if the component is
                // still enabled then. While the object is inactive nothing is scheduled, though
                // lastUnit is still updated.
                this.InvokeDelayed(3, () =>
                {
                    if(enabled)onValUpdated?.Invoke(val);
                });
            }
        }

        private void Init()
        {
            if (wasInit) return;
            wasInit = true;
            units = GetComponentsInChildren<BarredSliderUnit>();
            unitToVal = new Dictionary<BarredSliderUnit, float>();
            // Unit i gets step*(i+1). With maxVal 1 and 4 units the values are 0.25, 0.5, 0.75 and
            // 1, so no unit has the value 0.
            float step = maxVal / units.Length;
            float currentVal = step;
            for (var i = 0; i < units.Length; i++)
            {
                var unit = units[i];
                unitToVal[unit] = currentVal;
                currentVal += step;
                unit.OnClicked += OnUnitClicked;
            }

            // With maxVal 1 and 4 units, startOnStep 2 selects 0.5. startOnStep 0 asks for 0,
            // which usually matches no unit and leaves lastUnit null.
            startOnStep = Mathf.Clamp(startOnStep, 0, units.Length);
            float valAt = step * startOnStep;
            SetValTo(valAt);
        }
    }
    
    
}
