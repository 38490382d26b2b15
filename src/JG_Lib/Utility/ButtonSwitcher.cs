/*
 * Disables a button for a fixed time after each click, then restores its earlier interactable
 * value. The listener is added in Start, and each click starts its own coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    // Turns off a button for some time when it is clicked.
    public class ButtonSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private float turnOffFor = 0.5f;
        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            StartCoroutine(Switch());
        }

        private IEnumerator Switch()
        {
            // Saving the value before disabling lets the button return to whatever it was, such as
            // staying off if it was already off; with turnOffFor at 0.5 it is off for half a
            // second of scaled time.
            var original = button.interactable;
            button.interactable = false;
            yield return new WaitForSeconds(turnOffFor);
            button.interactable = original;
        }
    }
}
