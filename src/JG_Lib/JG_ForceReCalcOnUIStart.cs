/*
 * Forces immediate layout rebuilds of this RectTransform and of every child RectTransform on
 * Start, on enable and once more through InvokeDelayed, then sends UpdateTracker to this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JG_Lib
{
    public class JG_ForceReCalcOnUIStart : MonoBehaviour
    {
        void Start()
        {
            ReCalculate();
        }

        private void OnEnable()
        {
            ReCalculate();
            JG_Lib.Extentions.InvokeDelayed(this, 1, ReCalculate);
        }

        void ReCalculate()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

            foreach (var rect in GetComponentsInChildren<RectTransform>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }

            this.SendMessage("UpdateTracker", SendMessageOptions.DontRequireReceiver);
        }
    }
}
