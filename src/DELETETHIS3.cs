using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Logs pointer drag start and drag events.
/// </summary>
public class DELETETHIS3 : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnBeginDrag(PointerEventData data)
    {
        Debug.Log(data);
    }

    public void OnDrag(PointerEventData data)
    {
        Debug.Log(data);
    }
}
