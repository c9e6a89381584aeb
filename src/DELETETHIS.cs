/*
 * Logs a test message whenever its object receives a pointer press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DELETETHIS : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData data)
    {
        Debug.Log("TEST OBJECT ITEM CLICK");
    }
}
