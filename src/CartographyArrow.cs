/*
 * Button handler that advances the cartography map list by one page.
 */
using UnityEngine;

public class CartographyArrow : MonoBehaviour
{
    public void OnPress()
    {
        CartographyMapsScreen.Instance.ArrowRight();
    }
}
