/*
 * Draggable resize handle for an editor item, which can be either a sprite or a UI rect.
 * Initialise must run after item is assigned; it caches the item's transform and either its
 * SpriteRenderer or its RectTransform. For sprites, the handle follows the item's edge every
 * frame. A left click hands a position and the handle's direction to LEM.EditSize. Default and
 * Gold swap the handle's sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EdgeNode : MonoBehaviour, IPointerDownHandler
{
    public Vector2 nodeDir;
    public PreviewItem item;
    public SpriteRenderer itemSr;

    public Transform itemT;

    public Vector2 corner;

    public RectTransform itemRect;

    public bool isSprite;

    public Sprite defSprite;
    public Sprite goldSprite;
    public SpriteRenderer sr;

    public Vector2 actualFuckingPosition;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Places the handle at the item's transform position, offset by half the sprite size along
        // nodeDir. For example, a size of (4, 2) with nodeDir (1, 0) puts it 2 units to the right.
        // Abs keeps flipped, negative sizes from inverting the offset.
        if (item && isSprite)
        {
            Vector2 size = new Vector2(Mathf.Abs(itemSr.size.x), Mathf.Abs(itemSr.size.y));
            transform.position = itemT.position + new Vector3(size.x / 2 * nodeDir.x, size.y / 2 * nodeDir.y);
        }
        
    }

    public void Initialise(bool isS)
    {
        isSprite = isS;
        if (isSprite)
        {
            itemSr = item.GetComponent<SpriteRenderer>();
        } else
        {
            itemRect = item.GetComponent<RectTransform>();
        }
        itemT = item.transform;
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Left)
        {
            // Sprite handles report their live world position. Rect handles report the stored
            // actualFuckingPosition field instead, because they are not repositioned in Update.
            if (isSprite)
            {
                LEM.Instance.EditSize(transform.position, nodeDir, !isSprite);
            } else
            {
                Vector2 size = new Vector2(actualFuckingPosition.x, actualFuckingPosition.y);
                LEM.Instance.EditSize(size, nodeDir, !isSprite);
            }
            
        }
    }

    public void Default() {
        sr.sprite = defSprite;
    }

    public void Gold() {
        sr.sprite = goldSprite;
    }
}
