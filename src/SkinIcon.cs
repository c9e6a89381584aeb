/*
 * Shows a skin's icon sprite in a UI Image and keeps a reference to that skin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinIcon : MonoBehaviour
{
    public Skin skin;
    public Image image;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Initialise(Skin s, bool unlocked = true)
    {
        image.sprite = s.icon;
        skin = s;
    }
}
