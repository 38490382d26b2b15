// Stand-in for TextMeshPro's dropdown (TMPro.TMP_Dropdown): its options and the chosen index
// (value, -1 for nothing chosen), with onValueChanged when the index changes. No list is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text = "";
            public OptionData() { }
            public OptionData(string text) { m_Text = text ?? ""; }
            public string text { get => m_Text; set => m_Text = value ?? ""; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value ?? new List<OptionData>(); }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>The chosen option's index, kept within -1..options.Count-1 when there are options.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Options.Count > 0) value = Mathf.Clamp(value, -1, m_Options.Count - 1);
                if (m_Value == value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
