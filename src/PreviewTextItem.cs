using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A text decoration in the editor. It is selected, moved and resized through LEM's text paths,
/// with edge nodes on its rect's corners.
/// </summary>
public class PreviewTextItem : PreviewItem, IBeginDragHandler
{
    public RectTransform rectT;

    private void Awake()
    {
        rectT = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Puts an edge node on each corner of the rect; each node keeps its corner for resizing.
    /// </summary>
    public override void OnSelect()
    {
        Vector3[] corners = new Vector3[4];
        rectT.GetWorldCorners(corners);
        for (int i = 0; i < corners.Length; i++)
        {
            GameObject node = Instantiate(edgeNode, corners[i], Quaternion.identity);
            EdgeNode edge = node.GetComponent<EdgeNode>();
            edge.item = this;
            edge.Initialise(false);
            node.transform.SetParent(transform);
            edge.nodeDir = new Vector2(Mathf.Sign(corners[i].x - transform.position.x), Mathf.Sign(corners[i].y - transform.position.y));
            edge.actualFuckingPosition = corners[i];
            nodes.Add(node);
        }
    }

    public override void OnDeselect()
    {
        base.OnDeselect();
        LEM.Instance.selectedTItems.Remove(this);
    }

    /// <summary>
    /// Bin mode deletes the text; otherwise an unselected text is selected (added with shift).
    /// </summary>
    public override void OnPointerDown(PointerEventData data)
    {
        if (data.button == PointerEventData.InputButton.Middle || lem.dragging)
            return;

        if (lem.isBin)
        {
            DeleteText();
            return;
        }
        if (!lem.selectedTItems.Contains(this))
            lem.OnPreviewTextSelect(this, true, true);
    }

    public override void OnPointerEnter(PointerEventData data)
    {
        // Holding the left button while moving over text with the bin active deletes it.
        if (lem.isBin && Input.GetMouseButton(0))
        {
            DeleteText();
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        if (data.button != PointerEventData.InputButton.Middle && lem.selectedTItems.Contains(this) && !lem.dragging && !lem.moving)
        {
            lem.StartTextMove();
        }
    }

    /// <summary>
    /// Records a remove edit with the text so Undo can bring it back, then destroys it.
    /// </summary>
    void DeleteText()
    {
        OnDeselect();
        lem.edits.Add(new EditorAction(editType.remove, element.previewObject, transform.position, rectT.sizeDelta, editClass.text, GetComponent<TextMeshProUGUI>().text));
        lem.spawnedDecoratons.Remove(gameObject);
        Destroy(gameObject);
    }
}
