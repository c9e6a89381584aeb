// Stand-in for Unity UI's Selectable (UnityEngine.UI): interactable flag, target image, and selection on a left press.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable = true;
        public Image image;
        public bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Selection ignores navigation here, whereas Unity skips selecting when the navigation
            // mode is None.
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
