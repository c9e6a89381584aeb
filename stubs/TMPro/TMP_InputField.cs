// Stand-in for TextMesh Pro's TMP_InputField (TMPro): the host types by Select(), setting text, then
// DeactivateInputField() (onEndEdit) and onSubmit.Invoke(text). Selecting activates it; deselecting ends the edit.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TMPro
{
    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public class SelectionEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent(), onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        [UnityEngine.SerializeField] string m_Text = "";
        public bool isFocused { get; private set; }

        public string text { get => m_Text; set => SetText(value); }
        void SetText(string value)
        {
            value ??= "";
            if (value == m_Text) return;
            m_Text = value;
            onValueChanged.Invoke(value);
        }

        /// <summary>
        /// Focus is set at once here, whereas TextMesh Pro's ActivateInputField only flags the
        /// field and focuses it on the next LateUpdate.
        /// </summary>
        public void ActivateInputField() { if (IsInteractable()) isFocused = true; }
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
        public override void Select() { base.Select(); ActivateInputField(); }
        public override void OnSelect(BaseEventData eventData) { onSelect.Invoke(m_Text); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
    }
}
