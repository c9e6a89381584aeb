// Stand-in for Unity's input module and ExecuteEvents (UnityEngine.EventSystems): the host sends pointer events
// to an object; the first object from it up its parents with an active handler of that kind gets the event,
// on every such component it holds. Position: a RectTransform's position is taken as screen pixels, other
// objects go through Camera.main.WorldToScreenPoint.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public static class StandInPointer
    {
        public static bool Down(GameObject go, PointerEventData.InputButton b) { PressSelect(go); return Send<IPointerDownHandler>(go, Data(go, b), (h, e) => h.OnPointerDown(e)); }
        public static bool Up(GameObject go, PointerEventData.InputButton b) => Send<IPointerUpHandler>(go, Data(go, b), (h, e) => h.OnPointerUp(e));
        public static bool Click(GameObject go, PointerEventData.InputButton b) => Send<IPointerClickHandler>(go, Data(go, b), (h, e) => h.OnPointerClick(e));
        public static bool Enter(GameObject go) => Send<IPointerEnterHandler>(go, Data(go, 0), (h, e) => h.OnPointerEnter(e));
        public static bool Exit(GameObject go) => Send<IPointerExitHandler>(go, Data(go, 0), (h, e) => h.OnPointerExit(e));

        // Like Unity, a drag needs an IDragHandler on the source or a parent (pointerDrag); as a drag starts with a
        // press, the pressed Selectable (if any) is selected first, so a drop can read eventData.selectedObject.
        public static void Drag(GameObject source, GameObject target)
        {
            var drag = source && source.activeInHierarchy ? Find<IDragHandler>(source) : null;
            if (drag == null) return;
            PressSelect(source);
            var sel = Find<ISelectHandler>(source);
            if (sel != null && sel.GetComponents<UI.Selectable>().Any(s => s.IsInteractable())) EventSystem.current.SetSelectedGameObject(sel);
            var e = Data(source, 0);
            e.pointerDrag = drag;
            Each<IBeginDragHandler>(drag, h => h.OnBeginDrag(e));
            e.dragging = true;
            Hit(target, e);
            Each<IDragHandler>(drag, h => h.OnDrag(e));
            Send<IDropHandler>(target, e, (h, x) => h.OnDrop(x));
            e.dragging = false;
            Each<IEndDragHandler>(drag, h => h.OnEndDrag(e));
        }

        internal static IEnumerable<T> Handlers<T>(GameObject go) =>
            go.GetComponents<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToList();

        static GameObject Find<T>(GameObject go)
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static void Each<T>(GameObject go, Action<T> f) { foreach (var h in Handlers<T>(go)) f(h); }

        static bool Send<T>(GameObject go, PointerEventData e, Action<T, PointerEventData> f)
        {
            var h = go && go.activeInHierarchy ? Find<T>(go) : null;
            if (h == null) return false;
            Each<T>(h, x => f(x, e));
            return true;
        }

        // Like Unity's press: a selection that is not the pressed object's selectable is cleared.
        static void PressSelect(GameObject go)
        {
            var es = EventSystem.current;
            if (go && Find<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null);
        }

        static PointerEventData Data(GameObject go, PointerEventData.InputButton b)
        {
            var e = new PointerEventData(EventSystem.current) { button = b, pointerDrag = go ? Find<IDragHandler>(go) : null };
            Hit(go, e);
            return e;
        }

        static void Hit(GameObject go, PointerEventData e)
        {
            if (!go) return;
            Vector3 p = go.transform.position;
            e.position = go.transform is RectTransform || Camera.main == null ? p : Camera.main.WorldToScreenPoint(p);
        }
    }
}
