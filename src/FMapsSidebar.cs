using UnityEngine;
using UnityEngine.EventSystems;

//Class used for setting this sidebar to take in items from ANOTHER sidebar
public class FMapsSidebar : MonoBehaviour, IDropHandler
{
    //Sidebar type in this instance
    public bool isMap;

    //Called when recieving item
    public void OnDrop(PointerEventData eventData)
    {
        // Accepts only a dragged SidebarMapIcon; other dropped objects are ignored.
        if (eventData.selectedObject)
        {
            GameObject obj = eventData.selectedObject;
            if (obj.GetComponent<SidebarMapIcon>())
            {
                // Reparents before notifying, so OnMap and OnSidebar already see the new parent.
                obj.transform.SetParent(transform);
                if (isMap) {
                    obj.GetComponent<SidebarMapIcon>().OnMap();
                } else {
                    obj.GetComponent<SidebarMapIcon>().OnSidebar();
                }
            }
        }
    }
}
