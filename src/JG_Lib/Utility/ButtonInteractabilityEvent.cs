/*
 * Watches a Button's interactable flag every frame and fires one of two UnityEvents when that flag
 * flips. Awake seeds both stored flags from the button, so the starting state itself never fires
 * an event; the button reference must be set by then, and Reset fills it from the same GameObject
 * in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    public class ButtonInteractabilityEvent : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        public UnityEvent onBecameInteractable;
        public UnityEvent onBecameUninteractable;
        private bool lastIsInteractable;
        private bool isInteractable;
        private void Reset()
        {
            button = GetComponent<Button>();
        }

        void Awake()
        {
            lastIsInteractable = button.interactable;
            isInteractable = lastIsInteractable;
        }

        void Update()
        {
            // Returns early while the flag is unchanged, so each event fires only on the frame the
            // flag changes.
            if (button.interactable == isInteractable)
                return;

            isInteractable = button.interactable;

            if (isInteractable != lastIsInteractable)
            {
                if (isInteractable)
                {
                    onBecameInteractable?.Invoke();
                }
                else
                {
                    onBecameUninteractable?.Invoke();
                }

                lastIsInteractable = isInteractable;
            }
        }
    }
}
