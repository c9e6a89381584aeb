/*
 * Custom editor cursor image that follows the mouse in world space, shifted by half its flexible
 * layout size.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorCursor : MonoBehaviour
{
    public Image sr;
    public static EditorCursor Instance;

    private float width;
    private float height;
    private Vector3 offset;

    private void Awake()
    {
        Instance = this;
        Cursor.visible = true;
        width = sr.flexibleWidth;
        height = sr.flexibleHeight;
        // Worked example: a width and height of 2 give an offset of (1, -1). Subtracting it in
        // Update moves the image 1 unit left and 1 unit up from the pointer.
        offset = new Vector3(width / 2, -height / 2);
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector3) offset;

        // Resets z to 0 because ScreenToWorldPoint returns the camera's depth.
        transform.position = new Vector3(pos.x, pos.y, 0);
    }

    public void ChangeIcon(Sprite icon) {
        Debug.Log(icon);
        sr.sprite = icon;
    }

    public void ChangeColor(Color color) {
        
    }
}
