// Stand-in for Unity UI's Slider (UnityEngine.UI): value clamped to minValue..maxValue;
// setting it fires onValueChanged only on a change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => Set(value); }
        void Set(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
