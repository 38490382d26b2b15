/*
 * Raises the UnityEvent e each time the object is enabled, either at once or after a delay chosen
 * by delayType.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib
{
    public class U_OnEnable : MonoBehaviour
    {
        [SerializeField] private DelayType delayType = DelayType.TimeDelay;
        [SerializeField] private int framesDelay = 2;
        [SerializeField] private float delay = 0.1f;
        public UnityEvent e;
        public enum DelayType { None,FramesDelay, TimeDelay }
        private void OnEnable()
        {
            if (delayType == DelayType.FramesDelay)
            {
                // framesDelay is an int and delay is a float, so these two calls use different
                // InvokeDelayed overloads.
                this.InvokeDelayed(framesDelay, e.Invoke);
                return;
            }
            if (delayType == DelayType.TimeDelay)
            {
                this.InvokeDelayed(delay, e.Invoke);
                return;
            }
            if (delayType == DelayType.None)
            {
                e?.Invoke();
                return;
            }
            // Reached only for a delayType value outside the three declared ones, such as an
            // integer cast to the enum.
            Debug.LogWarning("Undefined State, Please Investigate, playing right away :: " + name, gameObject);
            e?.Invoke();
        }
    }
}
