// Stand-in for TextMeshPro's input field (TMPro.TMP_InputField) and its validator base: the text,
// onValueChanged when the text changes, onSubmit when Enter is pressed, and onEndEdit when an edit
// ends. EndEdit(string) is the host's way in: it types the text the way a user typing over the
// field's content would (each character through the inputValidator when one is set), then presses
// Enter, which submits and ends the edit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Custom character validation: Validate edits text and pos itself for the typed character.</summary>
    [Serializable]
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = "";
        [SerializeField] protected TMP_InputValidator m_InputValidator;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public TMP_InputValidator inputValidator { get => m_InputValidator; set => m_InputValidator = value; }

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>The host's typing: replaces the content with what is typed, then presses Enter
        /// (onSubmit, then onEndEdit, with the resulting text). Ignored while the field is inactive or
        /// not interactable.</summary>
        public void EndEdit(string typed)
        {
            if (!IsActive() || !IsInteractable()) return;
            Type(typed ?? "");
            m_OnSubmit.Invoke(m_Text);
            m_OnEndEdit.Invoke(m_Text);
        }

        void Type(string typed)
        {
            if (m_InputValidator == null)
            {
                text = typed;
                return;
            }
            // The first character replaces the old content; the validator edits text and caret itself.
            string working = "";
            int caret = 0;
            if (typed.Length == 0) text = "";
            foreach (char ch in typed)
            {
                m_InputValidator.Validate(ref working, ref caret, ch);
                working ??= "";
                caret = Mathf.Clamp(caret, 0, working.Length);
                text = working;
            }
        }
    }
}
