/*
 * Handles clicks on empty editor space. A left click is passed to LEM as a world position. Any
 * other button clears LEM's selected preview items, and a right click also opens LEM's wheel at
 * the cursor. LEM is cached from its Instance in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BlankTarget : MonoBehaviour, IPointerDownHandler
{
    LEM lem;
    // Start is called before the first frame update
    void Start()
    {
        lem = LEM.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPointerDown(PointerEventData data)
    {
        if(data.button == PointerEventData.InputButton.Left)
        {
            lem.OnBlankTargetDown(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else
        {
            Debug.Log(lem.selectedPItems.Count);
            // Iterating a copy lets OnDeselect change the selection lists without breaking the
            // loop.
            foreach (PreviewItem p in lem.selectedPItems.ToArray())
            {
                p.OnDeselect();
            }
            foreach (PreviewTextItem p in lem.selectedTItems.ToArray())
            {
                p.OnDeselect();
            }

            if (data.button == PointerEventData.InputButton.Right)
            {
                OpenWheel();
            }
        }
    }

    public void OpenWheel()
    {
        Debug.Log("OPEN WHEEL");
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        lem.wheel.gameObject.transform.position = pos;
        lem.wheel.gameObject.SetActive(true);
    }

    public void CloseWheel()
    {

    }
}
