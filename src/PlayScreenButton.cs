/*
 * Forwards a pointer hover to PlayScreen.OnHover with this button's type, which must be a screen
 * enum value stored as an int.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class PlayScreenButton : MonoBehaviour, IPointerEnterHandler
{
    public PlayScreen screen;

    public int type;
    public void OnPointerEnter(PointerEventData data)
    {
        screen.OnHover(type);
    }
}
