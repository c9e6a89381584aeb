/*
 * Plays UI sounds through the shared AudioManager: the click clip on every pointer click, and the
 * enter clip on hover only when onEnter is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuButtonSound : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    public AudioClip enterSound;
    public AudioClip clickSound;

    public bool onEnter;

    AudioManager AM;
    // Start is called before the first frame update
    void Start()
    {
        AM = AudioManager.Instance;
        
    }

    public void OnPointerEnter (PointerEventData data)
    {
        if (onEnter)
            AM.PlaySound(enterSound, true);
    }

    public void OnPointerClick  (PointerEventData data)
    {
        AM.PlaySound(clickSound, true);
    }





}
