using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Icon of an imported stage on the foreign maps screen, either on the map or in the side panel.
/// It follows the pointer while dragged; the FMapsSidebar it is dropped on (which finds it as the
/// selected object, its Button being pressed) moves it between the two.
/// </summary>
public class SidebarMapIcon : MapIcon, IDragHandler
{
    public string mapFolderId;

    public void Initialise()
    {
        Initialise(ForeignMapsScreen.Instance.GetStage(mapFolderId));
    }

    public void OnMap()
    {
        if (!ForeignMapsScreen.Instance.mappedIcons.Contains(this))
            ForeignMapsScreen.Instance.mappedIcons.Add(this);
    }

    public void OnSidebar()
    {
        ForeignMapsScreen.Instance.mappedIcons.Remove(this);
    }

    public void OnDrag(PointerEventData data)
    {
        transform.position = data.position;
    }
}
