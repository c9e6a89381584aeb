// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): holds the selection; the last enabled one is
// current, and with none in the scene a lazily made instance (on no object) is.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem instance;
        public static EventSystem current { get { if (instance == null) instance = new EventSystem(); return instance; } set => instance = value; }
        void OnEnable() => instance = this;

        GameObject selected;
        public GameObject currentSelectedGameObject => selected;

        // Like Unity: the old selection gets OnDeselect, then the new one OnSelect (handlers on that object only).
        public void SetSelectedGameObject(GameObject go)
        {
            if (go == selected) return;
            var old = selected;
            selected = go;
            var data = new BaseEventData(this);
            if (old != null) foreach (var h in StandInPointer.Handlers<IDeselectHandler>(old)) h.OnDeselect(data);
            if (go != null) foreach (var h in StandInPointer.Handlers<ISelectHandler>(go)) h.OnSelect(data);
        }
    }
}
