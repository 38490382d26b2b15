/*
 * Counts clicks from two sources: a GW_CrossInput button-up read in Update and the listed UI
 * Buttons. It raises onSingleClick on the first click of a burst and onMultiClick when the count
 * reaches maxMultiClickCount, and the count resets when no further click arrives within
 * resetInputTimer seconds. clickQueueState keeps the sources apart. An Update click is queued and
 * processed cleanupFramesDur later. A button click is processed at once and then blocks Update
 * input until its cleanup runs. Update input is also ignored while the mouse is over any ignorable
 * element.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
    public class GW_CrossInputMultiClick : MonoBehaviour
    {
        #region Getters And Setters
        /// <summary>
        /// True once the count has reached maxMultiClickCount; with the default of 2, that is the
        /// second click.
        /// </summary>
        public bool IsGoodMultiClickCount { get { return currClicksCount >= maxMultiClickCount; } }
        public bool IsSingleClick { get { return currClicksCount == 1; } }
        #endregion
        /// <summary>
        /// Only used in Awake, and only when ignorables was left empty.
        /// </summary>
        [SerializeField] private bool autoDetectIgnoreables = true;
        [Tooltip("if the mouse is inside of any of these elements, and we click, "+
            "and the 'input' variable maps to a mouse click, "+
            "then we'll ignore the update click, and only register the button click, "+
            "if it clicked "+
            "in simple terms, while mouse is inside of these elements, only clicking on UI Buttons OnClick function will work")]
        [SerializeField] private List<GW_IsMouseInUIElement> ignorables = new List<GW_IsMouseInUIElement>();
        [SerializeField] private List<Button> buttonsToClick = new List<Button>();
        public UnityEvent onSingleClick;
        public UnityEvent onMultiClick;
        [Header("Input Detection")]
        [SerializeField] private GW_CrossInput input = new GW_CrossInput("TextSkipInput", false);
        /// <summary>
        /// Seconds allowed between clicks before the count returns to zero.
        /// </summary>
        [SerializeField] private float resetInputTimer = 0.2562f;
        [Tooltip("2 for double click, 1 for single click")]
        [SerializeField] private int maxMultiClickCount = 2;
        [Tooltip("How many frames it takes for the game to forget the last click, " +
            "do not make it less than two, otherwise ui mouse click could conflict with other inputs")]
        [SerializeField] private int cleanupFramesDur = 2;
        [Header("Read Only")]
        [SerializeField] private float resetInputCounter;
        [SerializeField] private int currClicksCount;
        /// <summary>
        /// None when idle, FromUpdate while a click read in Update awaits processing, and FromUI
        /// while a button click's cleanup is pending. Update reads new input only when it is None.
        /// </summary>
        [SerializeField] private ClickQueueState clickQueueState;
        [SerializeField] private bool lastIsMouseInIgnoreables;



        public enum ClickQueueState { None, FromUI, FromUpdate}
        private void Reset()
        {
            ignorables = GetComponentsInChildren<GW_IsMouseInUIElement>(true).ToList();
        }
        private void Awake()
        {
            if (ignorables.Count == 0 && autoDetectIgnoreables)
            {
                ignorables = GetComponentsInChildren<GW_IsMouseInUIElement>(true).ToList();
            }
            foreach (var item in buttonsToClick)
            {
                item.onClick.AddListener(OnClickableButtonClicked);
            }
        }
        
        private void OnEnable()
        {
            // Clears counts and the queue state, so a state left as FromUpdate or FromUI when the
            // object was disabled cannot block Update input after re-enabling.
            StopAllCoroutines();
            ClearClicksData();
            clickQueueState = ClickQueueState.None;
        }
        private void Update()
        { // reseting the counter if the player took his time
            // The timer only runs while a burst is in progress, and it restarts at every counted
            // click.
            if (currClicksCount > 0)
            {
                resetInputCounter += Time.deltaTime;
                if (resetInputCounter >= resetInputTimer)
                {
                    ClearClicksData();
                }
            }
            // While a click is queued, further button-ups from Update are dropped rather than
            // counted.
            if (clickQueueState != ClickQueueState.None)
            {
                return;
            }
            lastIsMouseInIgnoreables = IsMouseInIgnorable(ignorables);
            if (lastIsMouseInIgnoreables)
            {
                return;
            }
            if (input.GetButtonUp())
            {
                Debug.Log("okay?", gameObject);
                clickQueueState = ClickQueueState.FromUpdate;
                if (gameObject.activeInHierarchy == false)
                {
                    PrcoessClick();
                }
                else
                {
                    this.InvokeDelayed(cleanupFramesDur, PrcoessClick);
                }
            }
        }
        /// <summary>
        /// With maxMultiClickCount 2, the first click raises the count to 1 and fires
        /// onSingleClick. A second click in time raises it to 2, skips onSingleClick, fires
        /// onMultiClick and then clears. With 1, a single click fires both events.
        /// </summary>
        private void PrcoessClick()
        {
            Debug.Log("hh", gameObject);
            if (currClicksCount < maxMultiClickCount)
            {
                currClicksCount++;
                resetInputCounter = 0;
                OnSingleClick();
            }
            // Checked after the increment above, so the click that reaches the maximum triggers
            // the multi-click in the same call.
            if (currClicksCount >= maxMultiClickCount)
            {
                OnMultiClick();
                ClearClicksData();
            }
            // Releases the queue whichever source queued the click.
            clickQueueState = ClickQueueState.None;
        }
        private void ClearClicksData()
        {
            currClicksCount = 0;
            resetInputCounter = 0;
        }
        private void OnSingleClick()
        {
            if (IsSingleClick == false)
            {
                return;
            }
            Debug.Log(":Triggered single click");
            onSingleClick?.Invoke();
        }
        private void OnMultiClick()
        { // we cannot just invoke if is Good Click because we want to reset regardless of the clicks count
            Debug.Log("v", gameObject);
            if (IsGoodMultiClickCount == false)
            {
                return;
            }
            onMultiClick?.Invoke();
        }



        // checking for the mouse being inside of ui objects, ignoring the mouse event from update in that case
        private bool IsMouseInIgnorable(List<GW_IsMouseInUIElement> ignorables)
        {
            // One element with the mouse inside is enough; an empty list never blocks input.
            foreach (var item in ignorables)
            {
                if (item.IsMouseIn)
                {
                    return true;
                }
            }
            return false;
        }
        // handling buttons clicks
        private void OnClickableButtonClicked()
        {
            Debug.Log("clicked button by ui");
            PrcoessClick(); // if the player clicked the button ourselves, then we need to click manually..
            // Set after PrcoessClick, which resets the state to None, so Update stays blocked
            // until CleanUpAfterUIClick releases it.
            clickQueueState = ClickQueueState.FromUI;
            CleanUpAfterUIClick();
        }
        /// <summary>
        /// After a button click the queue is released within cleanupFramesDur. Only a FromUI state
        /// is released, so a state set by the other path is left alone.
        /// </summary>
        private void CleanUpAfterUIClick()
        {
            Debug.Log("X", gameObject);
            if (gameObject.activeInHierarchy == false)
            {
                clickQueueState = ClickQueueState.None;
            }
            else
            {
                this.InvokeDelayed(cleanupFramesDur, () =>
                {
                    if (clickQueueState == ClickQueueState.FromUI)
                    {
                        clickQueueState = ClickQueueState.None;
                    }
                });
            }
        }
    }
}
