/*
 * Cycles a text field through a fixed list of key strings, stepping with next and previous buttons
 * or MoveBy, and shows each key through the Localizer when localization is on. Two parallel arrays
 * are kept: texts holds the keys and usableTexts holds the display strings at the same indices,
 * and the current index addresses both. Awake wires the buttons and runs Init once, OnEnable
 * subscribes to language changes and rebuilds the display strings, and Start draws the first text.
 * Change events fire only from SetText, and only after the delay started in OnEnable has passed.
 */
using System;
using JG_Lib;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using JG_Lib.Utility;

using Honor.Localization;

namespace Honor.UI
{
    public class SwitchSelect : MonoBehaviour
    {
        public event Action<int> onUpdated;

        [Header("Elements")]
        [SerializeField] RTLTextMeshPro text;
        [SerializeField] Button next, prev;
        [SerializeField] TextAsset textsAsset;

        [Header("Data")]
        [SerializeField] string[] texts = new string[0];
        string[] usableTexts = new string[0];
        [SerializeField] bool localizeTexts = true;
        [SerializeField] int startText;
        [SerializeField] bool cleanTextOnNonInteractable = true;
        
        [Header("Events")]
        public StringUnityEvent onValUpdated = new StringUnityEvent();
        public StringUnityEvent onValUpdatedNonLocalized = new StringUnityEvent();
        public JG_Lib.Utility.UnityBoolEvent onInteractabilityUpdated = new JG_Lib.Utility.UnityBoolEvent();

        bool isInteractable = true;
        public bool IsInteractable
        {
            get => isInteractable;
            set
            {
                // Init runs first so the start index and display strings exist before the text is
                // redrawn.
                Init();

                isInteractable = value;
                next.interactable = value;
                prev.interactable = value;
                if (value && usableTexts.Length > 0)
                    text.text = GetCurrLocalizedText();
                else if (cleanTextOnNonInteractable)
                    text.text = "";
                onInteractabilityUpdated?.Invoke(value);
            }
        }

        public int CurrTextIndex => currTextIndex;

        [Header("Read Only")]
        [SerializeField] int m_currTextIndex;
        int currTextIndex
        {
            get => m_currTextIndex;
            set => m_currTextIndex = value;
        }

        Localizer localizer;
        int oldText;
        private bool wasInit;
        private bool canSendEvents;

        void Awake()
        {
            next.onClick.AddListener(SetNext);
            prev.onClick.AddListener(SetPrevious);
            Init();
        }

        void Start()
        {
            SetText();
        }

        private void OnEnable()
        {
            // Events are muted right after enabling so the text setup done here doesn't report
            // changes; InvokeDelayed turns them back on later.
            canSendEvents = false;
            this.InvokeDelayed(5, () => canSendEvents = true);
            localizer = Singleton<Localizer>.instance;
            localizer.OnLanguageChanged += SetLocalizedTexts;
            SetLocalizedTexts();
        }

        private void OnDisable()
        {
            if (localizer)
                localizer.OnLanguageChanged -= SetLocalizedTexts;
        }
    
        public string GetNonLocalizedValOfIndex(int val)
        {
            // Clamps into range and then reads the key at that index; for example -3 gives 0, and
            // 10 with four entries gives 3.
            val = Mathf.Clamp(val, 0, usableTexts.Length - 1);
            return texts[val];
        }

        public string GetCurrNonLocalizedVal()
        {
            return texts[currTextIndex];
        }

        public void SetValByNonLocalized(string nonLocalized)
        {
            int i = -1;
            for (int i1 = 0; i1 < texts.Length; i1++)
            {
                var t = texts[i1];
                if (t == nonLocalized)
                {
                    i = i1;
                    break;
                }
            }

            if (i == -1)
                return;

            // Relies on texts and usableTexts sharing indices; an unknown key leaves the value
            // unchanged.
            SetValToLocalizedText(usableTexts[i]);
        }

        public void SetValByIndex(int index)
        {
            if(usableTexts == null || usableTexts.Length == 0)
                return;
            index = Mathf.Clamp(index, 0, usableTexts.Length - 1);
            
            SetValToLocalizedText(usableTexts[index]);
        }
        public string GetCurrLocalizedText()
        {
            return usableTexts[currTextIndex];
        }

        public void SetValToLocalizedText(string usableText)
        {
            for (int i = 0; i < usableTexts.Length; i++)
            {
                var t = usableTexts[i];
                // Matches ignore surrounding whitespace; the first match wins, and no match
                // changes nothing.
                if (usableText.Trim() == t.Trim())
                {
                    SetCurrTextIndex(i);
                    SetText();
                    return;
                }
            }
        }

        public void UpdateTexts(string[] nonLocalizedTexts)
        {
            if (nonLocalizedTexts.Length == 0)
                return;
            // Setting wasInit here keeps a later Init from resetting the index to startText or
            // disabling the component.
            wasInit = true;
            texts = nonLocalizedTexts;
            if (Extentions.AreArraysEqual(usableTexts, nonLocalizedTexts))
                return;
            SetLocalizedTexts();
            SetText();
        }

        public void MoveBy(int i)
        {
            // Only the sign matters: MoveBy(3) advances one step and MoveBy(0) does nothing.
            if (i > 0)
                SetNext();
            else if (i < 0)
                SetPrevious();
        }

        public void SetUseLocalizedText(bool useLocalized)
        {
            localizeTexts = useLocalized;
            SetLocalizedTexts();
        }
        /// <summary>
        /// Rebuilds the display array from scratch in key order, so after this call it has the same
        /// length as texts, and then redraws.
        /// </summary>
        void SetLocalizedTexts()
        {
            usableTexts = new string[texts.Length];

            for (int i = 0; i < texts.Length; i++)
            {
                var t = texts[i];
                
                if(localizeTexts)
                    usableTexts[i] = Singleton<Localizer>.instance.GetLocalizedText(t, textsAsset);
                else                
                    usableTexts[i] = t;
            }
            
            SetText();
        }

        void SetPrevious()
        {
            // Wraps around: stepping back from index 0 lands on the last entry.
            if (currTextIndex == 0)
                SetCurrTextIndex(texts.Length - 1);
            else
                SetCurrTextIndex(currTextIndex - 1);

            SetText();
        }

        void SetNext()
        {
            // With three texts, stepping from index 2 first sets 3 and then wraps to 0. The two
            // calls leave oldText at 3, so the move still counts as a change.
            SetCurrTextIndex(currTextIndex + 1);
            if (currTextIndex >= texts.Length)
                SetCurrTextIndex(0);
            SetText();
        }

        void SetText()
        {
            // Out-of-range indices are pulled back; for example index 5 with three texts becomes
            // 2.
            var forceIndex = Mathf.Clamp(currTextIndex, 0, texts.Length - 1);
            if(forceIndex != currTextIndex)
                SetCurrTextIndex(forceIndex);
            
            var newVal = usableTexts[currTextIndex];
            // A change needs both a different displayed string and an index different from the one
            // before the last SetCurrTextIndex call, so redrawing the same index stays silent.
            bool changed = text.text != newVal && !( oldText == currTextIndex );
            text.text = newVal;
            // The display string is written first and then cleared when not interactable, so the
            // next redraw compares against an empty text.
            if (!isInteractable && cleanTextOnNonInteractable)
                text.text = "";
            if (changed && canSendEvents)
            {
                onUpdated?.Invoke(currTextIndex);
                onValUpdated?.Invoke(usableTexts[currTextIndex]);
                onValUpdatedNonLocalized?.Invoke(texts[currTextIndex]);
            }
        }

        void SetCurrTextIndex(int newVal)
        {
            // Remembers the previous index for the change check in SetText.
            oldText = currTextIndex;
            currTextIndex = newVal;
        }

        void Init()
        {
            if(wasInit)
                return;
            wasInit = true;
            // With no texts the component disables itself and returns before the index or display
            // strings are set.
            if (texts.Length == 0)
            {
                enabled = false;
                Debug.LogWarning("Switch Select has no texts " + name, gameObject);
                return;
            }
            SetCurrTextIndex(startText);
            SetLocalizedTexts();
        }

    }
}
