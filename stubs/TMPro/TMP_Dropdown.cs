// Stand-in for TextMesh Pro's TMP_Dropdown (TMPro): like Unity, setting value is ignored while there are no
// options, is clamped to the options, and fires onValueChanged only on a change.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;

        public int value { get => m_Value; set => Set(value); }
        void Set(int v)
        {
            if (options.Count == 0 || (v = Mathf.Clamp(v, 0, options.Count - 1)) == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(m_Value);
        }
    }
}
