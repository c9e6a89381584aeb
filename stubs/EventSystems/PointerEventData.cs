// Stand-in for Unity's BaseEventData and PointerEventData (UnityEngine.EventSystems): plain data.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, this class has no used flag or Use().
    /// </summary>
    public class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public GameObject selectedObject { get => system.currentSelectedGameObject; set => system.SetSelectedGameObject(value); }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button;
        public Vector2 position;
        public GameObject pointerDrag;
        public bool dragging;
    }
}
