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
        public TMP_Text captionText;
        [SerializeField] int m_Value;

        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int v, bool notify)
        {
            if (options.Count == 0 || (v = Mathf.Clamp(v, 0, options.Count - 1)) == m_Value) return;
            m_Value = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }
        public void RefreshShownValue() { if (captionText != null && m_Value < options.Count) captionText.text = options[m_Value].text; }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
