/*
 * Toolbar button for one Element. Start fills the name label and caches the button's colour,
 * position, sprite and the cursor and LEM singletons. OnPress passes the element, the cursor and
 * the cached sprite to LEM.ChangeElement. Hovering shows the name label, and leaving hides it
 * again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
public class ElementToolbarIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Element element;
    public Sprite icon;

    public Vector2 defPos;
    public Color col;

    public GameObject nametext;

    public bool paintable;
    private EditorCursor cursor;

    public LEM lem;
    // Start is called before the first frame update
    void Start()
    {
        nametext.GetComponent<TextMeshProUGUI>().text = element.elementName;
        col = GetComponent<Image>().color;
        defPos = GetComponent<RectTransform>().position;
        icon = GetComponent<Image>().sprite;
        cursor = EditorCursor.Instance;
        // Replaces any reference assigned in the inspector.
        lem = LEM.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPress() {
        lem.ChangeElement(element, cursor, icon);
    }


    public void OnPointerEnter(PointerEventData data)
    {
        nametext.SetActive(true);
    }

    public void OnPointerExit(PointerEventData data)
    {
        nametext.SetActive(false);
    }
}
