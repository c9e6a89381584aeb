using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A class used to represent an item placed in the editor preivew window.
/// </summary>
public class PreviewItem : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// The element representing this item.
    /// </summary>
    public Element element;

    /// <summary>
    /// If the item does not block placement of other edges.
    /// </summary>
    public bool canCover;

    /// <summary>
    /// Internal sprite renderer.
    /// </summary>
    public SpriteRenderer sr;

    /// <summary>
    /// The edge node prefab spawned on scalable elements.
    /// </summary>
    public GameObject edgeNode;

    /// <summary>
    /// If the element is scalable.
    /// </summary>
    public bool isScalable;

    [Header("Runtime Editor Data")]
    /// <summary>
    /// Offset from the mouse to the object when the object is being moved.
    /// </summary>
    public Vector2 moveOffset;
    /// <summary>
    /// If the element is just art.
    /// </summary>
    public bool isDecoration;
    /// <summary>
    /// If the object is the player spawn (cannot be deleted).
    /// </summary>
    public bool isPlayerSpawn;

    /// <summary>
    /// If an item can be deleted.
    /// </summary>
    public bool canDelete = true;

    /// <summary>
    /// The internal LEM.
    /// </summary>
    public LEM lem;

    /// <summary>
    /// Assigns generic values depending on context from prefab creation or generating an object during runtime.
    /// </summary>
    public virtual void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        lem = LEM.Instance;
    }

    /// <summary>
    /// Spawns in 4 edge nodes on this item to enable resizing. Only if item is scalable.
    /// </summary>
    public List<GameObject> nodes = new List<GameObject>();
    public virtual void OnSelect()
    {
        if(isScalable)
        {
            // Corner positions are half the sprite size from the centre in each direction. The
            // names do not match the corners they place.
            Vector2 leftPos = transform.position - new Vector3(sr.size.x / 2, sr.size.y / 2, 0);
            GameObject left = Instantiate(edgeNode, leftPos, Quaternion.identity);
            left.GetComponent<EdgeNode>().item = this;
            left.GetComponent<EdgeNode>().Initialise(true);
            left.transform.SetParent(transform);
            left.GetComponent<EdgeNode>().nodeDir = new Vector2(1, -1);
            nodes.Add(left.gameObject);

            Vector2 rightPos = transform.position + new Vector3(sr.size.x / 2, sr.size.y / 2, 0);
            GameObject right = Instantiate(edgeNode, rightPos, Quaternion.identity);
            right.GetComponent<EdgeNode>().item = this;
            right.GetComponent<EdgeNode>().Initialise(true);
            right.transform.SetParent(transform);
            right.GetComponent<EdgeNode>().nodeDir = new Vector2(1, 1);
            nodes.Add(right.gameObject);

            Vector2 topPos = transform.position - new Vector3(-sr.size.x / 2, sr.size.y / 2, 0);
            GameObject top = Instantiate(edgeNode, topPos, Quaternion.identity);
            top.GetComponent<EdgeNode>().item = this;
            top.GetComponent<EdgeNode>().Initialise(true);
            top.transform.SetParent(transform);
            top.GetComponent<EdgeNode>().nodeDir = new Vector2(-1, 1);
            nodes.Add(top.gameObject);

            Vector2 bottomPos = transform.position - new Vector3(sr.size.x / 2, -sr.size.y / 2, 0);
            GameObject bottom = Instantiate(edgeNode, bottomPos, Quaternion.identity);
            bottom.GetComponent<EdgeNode>().item = this;
            bottom.GetComponent<EdgeNode>().Initialise(true);
            bottom.transform.SetParent(transform);
            bottom.GetComponent<EdgeNode>().nodeDir = new Vector2(-1, -1);
            nodes.Add(bottom.gameObject);
        }
    }

    /// <summary>
    /// Handles deselecting this item and destroying all edge nodes.
    /// </summary>
    public virtual void OnDeselect()
    {
        lem.superSelect = false;
        // Removes itself from the selection here so that callers do not also have to remove it.
        LEM.Instance.selectedPItems.Remove(this);
        for(int i = 0; i < nodes.Count; i++) {
            Destroy(nodes[i]);
        }
        nodes.Clear();
    }

    /// <summary>
    /// Checks if "drag logic" should trigger to enable dragging.
    /// </summary>
    public bool dragged = false;
    public void OnDrag(PointerEventData data)
    {
        // Dragging starts only for an item that is already selected and not being dragged, and
        // only if the editor is not already dragging.
        if(dragged == false && data.button != PointerEventData.InputButton.Middle && LEM.Instance.selectedPItems.Contains(this) && !lem.dragging)
        {
            if(lem.textDrag == false) {
                dragged = true;
                LEM.Instance.StartMove(transform);
            }
        }
    }

    /// <summary>
    /// Triggered from an event trigger, re-selects item and enables dragging.
    /// </summary>
    /// <param name="data"></param>
    public void OnPointerUp(PointerEventData data) {
        // A left click without a drag toggles superSelect, which gilds or restores this item's
        // edge nodes.
        if(data.dragging == false) {
            if(dragged == false && data.button == PointerEventData.InputButton.Left && lem.dragging == false) {
                if(!lem.superSelect) {
                    lem.superSelect = true;
                    for(int i = 0; i < nodes.Count; i++) {
                        nodes[i].GetComponent<EdgeNode>().Gold();
                    }
                } else {
                    lem.superSelect = false;
                    for(int i = 0; i < nodes.Count; i++) {
                        nodes[i].GetComponent<EdgeNode>().Default();
                    }
                }
            }
        }
        // Reset on every pointer release so that the next drag can start again.
        dragged = false;
    }

    /// <summary>
    /// Called when the item is clicked. Deletes the item if bin is active, if not selects this item. Or this sets up a correction selection for text stamping.
    /// </summary>
    /// <param name="data"></param>
    public virtual void OnPointerDown(PointerEventData data)
    {
        // Bin mode deletes the item before any selection, and the middle button is ignored because
        // it is used for panning.
        if(data.button != PointerEventData.InputButton.Middle && lem.isBin && canDelete)
        {
           Delete();
           return;
        }

        if(lem.textStamp && lem.textDrag == false)
        {
            LEM.Instance.OnBlankTargetDown((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }

        // A press on a wall already selected keeps the selection, so several walls move together.
        if(data.button != PointerEventData.InputButton.Middle && !LEM.Instance.dragging && !lem.superSelect && !lem.textDrag && !LEM.Instance.selectedPItems.Contains(this)) {
            if(isDecoration == false)
                LEM.Instance.OnPreviewItemSelect(this, false, !lem.superSelect);
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
    }

    /// <summary>
    /// Handles deleting an object if bin is present and mouse held down.
    /// </summary>
    /// <param name="data"></param>
    public virtual void OnPointerEnter(PointerEventData data)
    {
        // Holding the left button while moving over items with the bin active deletes each one.
        if(lem.isBin) {
            if(Input.GetMouseButton(0))
            {
                Delete();
            }
        } else {
            if(isDecoration == false)
            {
                if(!lem.superSelect && !lem.textDrag)
                {
                    if(!isScalable) {
                        LEM.Instance.OnPreviewItemSelect(this, false, !lem.superSelect);
                    } else {
                        // A scalable item gets edge nodes only when nothing is moving or being
                        // dragged.
                        if(lem.moving == false && lem.dragging == false)
                            LEM.Instance.OnPreviewItemSelect(this, true, !lem.superSelect); 
                        else
                            LEM.Instance.OnPreviewItemSelect(this, false, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="data"></param>
    public virtual void OnPointerExit(PointerEventData data)
    {
    }
    
    /// <summary>
    /// Places an edit, destroys this object.
    /// </summary>
    public void Delete()
    {
        if(canDelete) {
            // The removal is recorded with the current position and size before destroying, so the
            // action can be undone.
            LEM.Instance.edits.Add(new EditorAction(editType.remove, element.previewObject, this.transform.position, GetComponent<SpriteRenderer>().size, editClass.element, ""));
            LEM.Instance.spawnedElements.Remove(this.gameObject);
            Destroy(gameObject);
        }
    }

}
