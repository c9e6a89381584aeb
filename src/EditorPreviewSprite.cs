using UnityEngine;

public class EditorPreviewSprite : MonoBehaviour
{
    public SpriteRenderer sr;
    public static EditorPreviewSprite Instance;

    public LEM lem;

    private void Awake()
    {
        // Instance is set before deactivating, so the preview can still be found and shown while
        // hidden.
        Instance = this;
        gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame

    //Update preview location, gets hidden on mouse press so its not weird
    void Update()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // With grid snap on, the preview lands where a placed element would snap.
        if (lem.gridSnap)
        {
            transform.position = lem.RoundPosToGrid(pos);
        }
        else
        {
            transform.position = pos;
        }

        // Hides only the sprite, not the object, so Update keeps tracking the pointer while a
        // button is held.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
            sr.enabled = false;
        } else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) {
            sr.enabled = true;
        }
    }

    public void ChangeIcon(Sprite icon)
    {
       // Repositions immediately, so the new icon never shows for one frame at the old spot.
       Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (lem.gridSnap)
        {
            transform.position = lem.RoundPosToGrid(pos);
        }
        else
        {
            transform.position = pos;
        }

        sr.sprite = icon;
    }

    public void ChangeColor(Color color) {
        sr.color = color;
    }
}
