/*
 * Runs a level editor scene as a singleton. Awake rebuilds the level held in
 * MasterManager.levelToLoad as preview objects under worldCan. Mouse and key input then places,
 * resizes, moves, duplicates and deletes those objects, and SaveLevel writes them back through
 * SaveSystem, building its element and decoration data from spawnedElements and spawnedDecoratons
 * alone. Wall and text placements, resize starts and move starts push an EditorAction onto edits,
 * and Undo pops the newest one, so undo is strictly last-in-first-out. Update reads the selection
 * lists each frame to decide whether a drag resizes one item or a move carries the whole
 * selection, snapping to steps of 0.75 or 0.375 world units.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;


/// <summary>
/// EditSize, StartMove and StartTextMove only record undo entries and set dragging or moving;
/// Update does the per-frame work until the mouse button is released.
/// </summary>
public class LEM : MonoBehaviour, IPointerUpHandler
{
    /// <summary>
    /// Holds walls, world borders, pickup orbs and other placed elements. SaveLevel saves each
    /// entry as ElementData, and Undo adds or removes entries.
    /// </summary>
    public List<GameObject> spawnedElements = new List<GameObject>();
    /// <summary>
    /// Holds decorations and text boxes, saved as DecorationData; text is read from a
    /// TextMeshProUGUI when the object has one.
    /// </summary>
    public List<GameObject> spawnedDecoratons = new List<GameObject>();

    /// <summary>
    /// Undo stack with the newest entry last; Undo only ever acts on the final entry. Entries of
    /// editClass.element also mark the level as modified for hasModifiedElements.
    /// </summary>
    public List<EditorAction> edits = new List<EditorAction>();

    /// <summary>
    /// Selected walls; EditSize and the single-item resize in Update work on the first entry only.
    /// </summary>
    public List<PreviewItem> selectedPItems = new List<PreviewItem>();
    public List<PreviewDecorationItem> selectedDItems = new List<PreviewDecorationItem>();
    public List<PreviewTextItem> selectedTItems = new List<PreviewTextItem>();

    /// <summary>
    /// Read by Update, placement and the grid helpers; ToggleGridSnap flips it.
    /// </summary>
    public bool gridSnap = true;

    public static LEM Instance;
    public Element currentElement;

    /// <summary>
    /// True while a corner of one wall or text box follows the mouse; downPos holds the opposite
    /// corner, which stays fixed.
    /// </summary>
    public bool dragging;
    public Vector2 downPos;
    public SpriteRenderer draggingSprite;
    /// <summary>
    /// During a move, movingObj is reassigned to each selected item in turn so the snap helpers
    /// read that item's size and scalability.
    /// </summary>
    public bool moving;
    public Transform movingObj;

    public bool isBin; //eraser mode

    public Sprite binIcon;
    /// <summary>
    /// Marks the ball spawn point; LoadLevel moves it to the saved position of element id 0.
    /// </summary>
    public Transform spawnPoint;

    public Transform worldCan;

    public Vector2 resizingDir;
    public Vector2 resizeSize;
    public Vector2 resizePos;

    public ElementToolbarIcon[] toolbarIcons; //used to toggle which one is pressed 
    public Toggle gridToggle; // grid on/off

    public GameObject worldBorder;
    public Transform worldBorderTopPos;
    public Transform worldBorderBottomPos;
    /// <summary>
    /// Sprite size given to both border walls of a new level.
    /// </summary>
    public Vector2 worldBorderSize;

    /// <summary>
    /// Layer mask for the overlap test in IsObscuringEdge.
    /// </summary>
    public LayerMask wallLayer;

    public TMP_InputField star1Input;
    public TMP_InputField star2Input;
    public TMP_InputField star3Input;
    /// <summary>
    /// Star times written by SaveLevel, loaded from the level and changed through UpdateStarTime.
    /// </summary>
    public float star1, star2, star3;

    public int worldId = 0;

    /// <summary>
    /// The level being edited, kept for the highscore check in UpdateStarTime; null until LoadLevel
    /// runs.
    /// </summary>
    LevelData level;

    //these are the texting mechanics
    public bool typing;
    public TMP_InputField textInput;
    public string inputText;

    MasterManager mm;

    public QuickSelectWheel wheel;

    public AudioClip editorMusic;
    public AudioSource aS;
    public AudioClip place;
    public bool dragStop;
    public Toggle edgeToggle;
    public bool superSelect;
    public Element prevElement;

    public bool textDrag;
    public RectTransform textRect;

    /// <summary>
    /// Read in Update as a leave key; copied from MasterManager in Awake.
    /// </summary>
    KeyCode pause;

    KeyCode exit;

    /// <summary>
    /// Integer half-extents of the random area used by GenMurosCupTemplate.
    /// </summary>
    public int genWidth, genHeight;

    public GameObject pickupOrb;

    public RectTransform draggingText;
    public bool textStamp;
    public bool edgePan;

    public bool settingsOpen;
    public GameObject settingsPopup;
    public TMP_Dropdown worldDropdown;

    /// <summary>
    /// Order matters: mm must be set before LoadLevel, which reads mm.levelToLoad, mm.elements and
    /// mm.decorations.
    /// </summary>
    private void Awake()
    {
        mm = MasterManager.Instance;
        pause = mm.pause;
        Instance = this;
        LoadLevel();
        // PlayerPrefs.GetInt returns 0 when the key is missing, so a first run counts as edge pan
        // off; ToggleEdgePan stores 1 for on.
        int panToggle = PlayerPrefs.GetInt("PanToggle");
        Debug.Log(panToggle);
        // When the stored setting disagrees with edgePan, flipping edgeToggle.isOn brings the two
        // in line; setting isOn raises the toggle's onValueChanged event.
        if ((panToggle == 0 && edgePan == true) || (panToggle == 1 && edgePan == false))
        {
            edgeToggle.isOn = !edgeToggle.isOn;
        }
    }

    private void Start()
    {
        // Swaps to the editor track with the low-pass filter on, then plays the scene's entry
        // transition.
        MusicManager.Instance.ChangeSong(editorMusic);
        MusicManager.Instance.lowPass.enabled = true;

        TransManager.Instance.EnterScene();

    }

    /// <summary>
    /// Returns each distinct element used by a spawned object, skipping ids 0 and 1, then always
    /// appends element 1 at the end. For walls with ids 2, 2, 5 and 1 the result is elements 2, 5
    /// and 1. Every entry in spawnedElements needs a PreviewItem for this lookup.
    /// </summary>
    public Element[] ElementsInScene()
    {
        List<Element> elements = new List<Element>();
        for (int i = 0; i < spawnedElements.Count; i++)
        {
            Element e = spawnedElements[i].GetComponent<PreviewItem>().element;
            if (!elements.Contains(e))
            {
                if (e.id != 0 && e.id != 1)
                {
                    elements.Add(e);
                }
            }
        }
        elements.Add(mm.elements[1]); //add edges to library always
        return elements.ToArray();
    }

    //event triggers when you select/ deselect a text box
    public void OnTextSelect()
    {
        // Turns off Update's keyboard shortcuts (undo, duplicate, delete, leave) until
        // OnTextUnselect clears the flag, so typed letters are not taken as commands.
        typing = true;
    }

    public void OnTextChange()
    {
        // Caches the field's text; OnBlankTargetDown stamps this cached value rather than reading
        // the field.
        inputText = textInput.text;
    }

    public void OnTextUnselect()
    {
        typing = false;
    }

    /// <summary>
    /// Moves every toolbar icon, the passed one included, back to its defPos.
    /// </summary>
    public void OnToolbarIcon(ElementToolbarIcon icon)
    {
        //turn all the buttons off
        for (int i = 0; i < toolbarIcons.Length; i++)
        {
            toolbarIcons[i].GetComponent<RectTransform>().position = toolbarIcons[i].defPos;
        }
    }

    /// <summary>
    /// Switches the active tool. Paintable elements are drawn with the passed cursor and its icon.
    /// Other elements show EditorPreviewSprite with the icon instead and hide the cursor. Either
    /// way the text preview is hidden, text selections are dropped and eraser mode ends.
    /// </summary>
    public void ChangeElement(Element element, EditorCursor cursor, Sprite icon)
    {
        EditorPreviewText.Instance.gameObject.SetActive(false);
        EditorPreviewSprite.Instance.gameObject.SetActive(false);

        if (selectedTItems.Count > 0)
        {
            //if we already have text items selected, deselect
            for (int i = selectedTItems.Count - 1; i >= 0; i--)
            {
                // Walked from the end so the loop stays valid if OnDeselect removes the item from
                // selectedTItems.
                selectedTItems[i].OnDeselect();
            }
        }

        Instance.isBin = false;
        Instance.currentElement = element;
        if (element.paintable)
        {
            EditorPreviewSprite.Instance.sr.enabled = false;
            cursor.sr.enabled = true;
            cursor.ChangeIcon(icon);
        }
        else
        {
            EditorPreviewSprite.Instance.gameObject.SetActive(true);
            EditorPreviewSprite.Instance.sr.enabled = true;
            EditorPreviewSprite.Instance.ChangeIcon(icon);
            cursor.sr.enabled = false;
        }

    }






    //used when an object on the pane is clicked
    public void OnPreviewItemSelect(PreviewItem item, bool additive = false, bool overidde = false)
    {
        // Ignored while a text box is being resized. With Left Shift held and additive set, the
        // wall joins the selection. Otherwise it replaces the selection only when nothing is
        // selected yet or overidde is set, so clicking a second wall while walls are selected does
        // nothing here.
        if (!textDrag)
        {
            if (Input.GetKey(KeyCode.LeftShift) && additive)
            {
                selectedPItems.Add(item);
                item.OnSelect();
            }
            else
            {
                if ((selectedPItems.Count == 0) || overidde)
                {
                    // Text and wall selections are not mixed on a replacing click, so text items
                    // are dropped first.
                    if (selectedTItems.Count > 0)
                    {
                        //if we already have text items selected, deselect
                        for (int i = selectedTItems.Count - 1; i >= 0; i--)
                        {
                            selectedTItems[i].OnDeselect();
                        }
                    }

                    // OnDeselect removes the item from selectedPItems, so the loop runs from the end.
                    for (int i = selectedPItems.Count - 1; i >= 0; i--)
                    {
                        //if there are already elements selected, deselect them since this is not additive
                        selectedPItems[i].OnDeselect();
                    }

                    selectedPItems.Add(item);
                    item.OnSelect();
                }

            }
        }

    }

    /// <summary>
    /// Follows the same rules as OnPreviewItemSelect for text boxes, with two differences: a
    /// replacing click needs both the wall and text selections empty unless overidde is set, and
    /// textDrag is not checked.
    /// </summary>
    public void OnPreviewTextSelect(PreviewTextItem item, bool additive = false, bool overidde = false)
    {

        if (Input.GetKey(KeyCode.LeftShift) && additive)
        {
            selectedTItems.Add(item);
            item.OnSelect();
        }
        else
        {
            if ((selectedTItems.Count == 0 && selectedPItems.Count == 0) || overidde)
            {
                for (int i = selectedPItems.Count - 1; i >= 0; i--)
                {
                    //if there are already elements selected, deselect them since this is not additive
                    selectedPItems[i].OnDeselect();
                }
                for (int i = selectedTItems.Count - 1; i >= 0; i--)
                {
                    selectedTItems[i].OnDeselect();
                }
                selectedTItems.Add(item);
                item.OnSelect();

            }
        }

    }

    /// <summary>
    /// Pushes the current input field text into the text preview that follows the cursor.
    /// </summary>
    public void SelectTextPainter()
    {
        EditorPreviewText.Instance.UpdateText(textInput.text);
    }

    /// <summary>
    /// Runs at most one of two pointer modes per frame, dragging before moving, then handles
    /// keyboard shortcuts unless a text field has focus.
    /// </summary>
    private void Update()
    {

        if (dragging)
        {
            // Resizing follows the mouse only while fewer than two walls are selected.
            if (selectedPItems.Count < 2)
            {
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 snapMousePos = mousePos;
                if (gridSnap)
                {
                    snapMousePos = RoundPosToGrid(mousePos);
                }

                // The size is the vector from the mouse to the fixed corner, so it goes negative
                // once the mouse passes that corner; the centre is the midpoint of the two
                // corners. With downPos (3, 0) and the mouse at (0, 1.5), the size is (3, -1.5)
                // and the centre is (1.5, 0.75).
                float sizeX = downPos.x - snapMousePos.x;
                float sizeY = downPos.y - snapMousePos.y;

                // Text rects use ten sizeDelta units per world unit, which EditSize reverses by
                // dividing by 10; the absolute value keeps the rect's size positive.
                if (selectedTItems.Count > 0 && textDrag)
                {
                    //if interacting with a piece of text
                    textRect.sizeDelta = new Vector2(Mathf.Abs(sizeX * 10), Mathf.Abs(sizeY * 10));
                    textRect.position = new Vector2(snapMousePos.x + sizeX / 2, snapMousePos.y + sizeY / 2);
                }
                else
                {
                    draggingSprite.size = new Vector2(sizeX, sizeY);
                    draggingSprite.transform.position = new Vector2(snapMousePos.x + sizeX / 2, snapMousePos.y + sizeY / 2);
                }
            }



            // Release of the left button ends the drag for walls and text alike.
            if (Input.GetMouseButtonUp(0) && dragging)
            {
                if (selectedPItems.Count > 0)
                {
                    // Undo reverts the newest entry, which for a resize is the move entry EditSize
                    // pushed, restoring the old position and size.
                    if (IsObscuringEdge(draggingSprite.transform))
                    {
                        Undo();
                    }

                    // Razor resizing
                    SpriteRenderer sr = draggingSprite.transform.GetComponent<SpriteRenderer>();
                    // Walls narrower than 2.9 or shorter than 2 swap to the small sprite and
                    // hitbox, as on load.
                    if (Mathf.Abs(sr.size.x) < 2.9f || Mathf.Abs(sr.size.y) < 2f)
                    {
                        // A wall sized (2.25, 3) fails the 2.9 width test and gets the small
                        // sprite, while (3, 2.25) passes both tests and gets the big one. Abs is
                        // used because the drag can leave the size negative.
                        Element element = draggingSprite.transform.GetComponent<PreviewItem>().element;
                        sr.sprite = element.iconSmall;
                        draggingSprite.gameObject.GetComponent<BoxCollider2D>().size = element.hitboxSmall;
                    }
                    else
                    {
                        Element element = draggingSprite.transform.GetComponent<PreviewItem>().element;
                        sr.sprite = element.iconBig;
                        draggingSprite.gameObject.GetComponent<BoxCollider2D>().size = element.hitboxBig;
                    }
                }

                aS.PlayOneShot(place);

                dragStop = true;
                dragging = false;
                textDrag = false;

            }
        }
        else
        if (moving)
        {
            // Each selected wall and text box keeps the offset taken in StartMove or
            // StartTextMove, so the group moves together without jumping to the cursor.
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            for (int i = 0; i < selectedPItems.Count; i++)
            {
                Vector2 offset = selectedPItems[i].moveOffset;
                // movingObj must point at the item being placed before snapping, since
                // RoundPosCenterToGrid and RoundToNearestHalfSafer read its size and scalability.
                movingObj = selectedPItems[i].transform;
                if (gridSnap)
                {
                    //when you move an object
                    movingObj.position = RoundPosCenterToGrid(mousePos - offset);
                }
                else
                {
                    movingObj.position = mousePos - offset;
                }

            }

            for (int i = 0; i < selectedTItems.Count; i++)
            {
                Vector2 offset = selectedTItems[i].moveOffset;
                movingObj = selectedTItems[i].transform;
                if (gridSnap)
                {
                    //when you move an object
                    movingObj.position = RoundPosCenterToGrid(mousePos - offset);
                }
                else
                {
                    movingObj.position = mousePos - offset;
                }
            }



            // Either mouse button ends a move, unlike a drag, which only ends on the left button.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                for (int i = 0; i < selectedPItems.Count; i++)
                {
                    // Each selected wall that obscures an edge triggers one Undo of its own move
                    // entry, which StartMove pushed: the entry is put last first, as the newest
                    // entry may be another wall's.
                    if (IsObscuringEdge(selectedPItems[i].transform))
                    {
                        EditorAction move = edits.FindLast(e => e.obj == selectedPItems[i].gameObject);
                        edits.Remove(move);
                        edits.Add(move);
                        Undo();
                    }
                }

                aS.PlayOneShot(place);
                moving = false;
            }
        }

        if (!typing)
        {
            // Each key press takes one entry off edits.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.Z))
            {
                Undo();

            }
            else
            {
                // Ctrl+D duplicates every selected wall in place. Adding copies through
                // OnPreviewItemSelect grows selectedPItems, so the loop stops at the count it
                // started with. Each clone records a place entry, as a placed wall does.
                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.D))
                {//ctrl + D
                    int count = selectedPItems.Count;
                    for (int i = 0; i < count; i++)
                    {
                        GameObject obj = Instantiate(selectedPItems[i].gameObject, selectedPItems[i].transform.position, Quaternion.identity, worldCan);
                        spawnedElements.Add(obj);
                        edits.Add(new EditorAction(editType.place, obj, obj.transform.position, obj.GetComponent<SpriteRenderer>().size, editClass.element));
                        OnPreviewItemSelect(obj.GetComponent<PreviewItem>(), true);
                    }
                }
            }

            // Leaving saves first, so the menu sees the edited level in mm.levelToLoad.
            if (Input.GetKeyDown(pause) || Input.GetKeyDown(exit))
            {
                //exit the level editor and return to pause if exit game key or escape is pressed
                SaveLevel();
                TransManager.Instance.ExitScene("MenuScene");
            }


            // Each selected wall and decoration carries out its own removal through Delete.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                for (int i = 0; i < selectedPItems.Count; i++)
                {
                    selectedPItems[i].Delete();
                }
                for (int i = 0; i < selectedDItems.Count; i++)
                {
                    selectedDItems[i].Delete();
                }
            }
        }

    }

    /// <summary>
    /// Reports whether a wall, passed as edge, overlaps a wall of a different element and shares an
    /// exact side coordinate with it. Walls whose PreviewItem allows covering always pass. The box
    /// test uses the absolute sprite size, and OverlapBoxAll also returns the wall itself, hence
    /// the count above one. A wall spanning x 0 to 3 over another element's wall that also starts
    /// at x 0 returns true; overlapping walls of the same element never count.
    /// </summary>
    public bool IsObscuringEdge(Transform edge)
    {

        //first check if it overlaps an edge
        //if it doesn't you're fine. If it does, check if it lines up with any other items.

        if (!edge.GetComponent<PreviewItem>().canCover)
        {
            Vector2 size = new Vector2(Mathf.Abs(edge.GetComponent<SpriteRenderer>().size.x), Mathf.Abs(edge.GetComponent<SpriteRenderer>().size.y));
            Collider2D[] overlaps = Physics2D.OverlapBoxAll(edge.transform.position, size, 0, wallLayer);
            if (overlaps.Length > 1)
            {
                //our edge overlaps another edge, check if it is equal to one of the exsting edges 
                bool erase = false;

                Collider2D cEdge = edge.GetComponent<Collider2D>();
                Vector2 pos = edge.transform.position;
                float left = pos.x - size.x / 2;
                float right = pos.x + size.x / 2;
                float top = pos.y + size.y / 2;
                float bottom = pos.y - size.y / 2;
                for (int i = 0; i < overlaps.Length; i++)
                {
                    if (overlaps[i] != cEdge)
                    {
                        Vector2 _pos = overlaps[i].transform.position;
                        Vector2 _size = new Vector2(Mathf.Abs(overlaps[i].transform.GetComponent<SpriteRenderer>().size.x), Mathf.Abs(overlaps[i].transform.GetComponent<SpriteRenderer>().size.y));
                        float _left = _pos.x - _size.x / 2;
                        float _right = _pos.x + _size.x / 2;
                        float _top = _pos.y + _size.y / 2;
                        float _bottom = _pos.y - _size.y / 2;
                        if (cEdge.GetComponent<PreviewItem>().element != overlaps[i].GetComponent<PreviewItem>().element)
                        {
                            // Float equality is exact, so a match depends on both walls having
                            // been snapped to the same grid values; one matching side out of the
                            // four is enough.
                            if (_left == left)
                            {
                                erase = true;
                            }
                            else if (_right == right)
                            {
                                erase = true;
                            }
                            else if (_top == top)
                            {
                                erase = true;
                            }
                            else if (_bottom == bottom)
                            {
                                erase = true;
                            }
                        }


                    }
                }
                return erase;

            }
        }

        return false;
    }




    /// <summary>
    /// Truncates toward zero to a multiple of the step, because C# float % keeps the sign of a:
    /// with step 0.75, 2.0 gives 1.5 and -2.0 gives -1.5. The step is 0.75 whenever a wall is
    /// selected. Otherwise it is 0.75 for scalable and 0.375 for fixed-size objects, judged by
    /// movingObj when set and by currentElement's preview when not, so currentElement must be set
    /// in that case.
    /// </summary>
    public float RoundToNearestHalfSafer(float a)
    {

        if (selectedPItems.Count > 0)
        {
            return a = a - (a % 0.75f);
        }
        else
        {
            //when you create an object, the moving obj is null
            if (!movingObj)
            {//logic for when you don't have two selected and are placing down an object
                if (currentElement.previewObject.GetComponent<PreviewItem>().isScalable)
                {
                    return a = a - (a % 0.75f);
                }
                else
                {
                    // For example, 1.0 becomes 0.75, since 1.0 % 0.375 is 0.25.
                    return a = a - (a % 0.375f);
                }
            }
            else
            {
                //when you move an existing object, the assisgned moveObj will never be null
                if (movingObj.GetComponent<PreviewItem>().isScalable)
                {
                    return a = a - (a % 0.75f);
                }
                else
                {
                    return a = a - (a % 0.375f);
                }
            }
        }

    }

    /// <summary>
    /// Snaps each axis independently with the same step rule.
    /// </summary>
    public Vector2 RoundPosToGrid(Vector2 rawPos)
    {

        return new Vector2(RoundToNearestHalfSafer(rawPos.x), RoundToNearestHalfSafer(rawPos.y));
    }

    /// <summary>
    /// Used while moving, so movingObj must be set. When the object's width in 0.75 steps is not
    /// even, the centre shifts by half a step so its edges fall on grid lines. Width 2.25 is 3
    /// steps: the centre gains 0.375 and the edges land on multiples of 0.75. Width 1.5 is 2 steps
    /// and stays put. Widths that are not whole steps also get the shift, and height follows the
    /// same rule.
    /// </summary>
    public Vector2 RoundPosCenterToGrid(Vector2 rawPos)
    {
        float roundedX = RoundToNearestHalfSafer(rawPos.x);
        if (movingObj.GetComponent<SpriteRenderer>())
        {
            if (((movingObj.GetComponent<SpriteRenderer>().size.x / 0.75f) % 2) != 0)
            {
                roundedX += 0.375f;
            }
        }

        float roundedY = RoundToNearestHalfSafer(rawPos.y);
        if (movingObj.GetComponent<SpriteRenderer>())
        {
            if (((movingObj.GetComponent<SpriteRenderer>().size.y / 0.75f) % 2) != 0)
            {
                roundedY += 0.375f;
            }
        }

        return new Vector2(roundedX, roundedY);
    }

    /// <summary>
    /// Builds ElementData from each spawned element (id, position, sprite size) and DecorationData
    /// from each decoration (id, position, rect size, and text or null). It then writes the level
    /// as a created stage and stores the returned LevelData back in mm.levelToLoad, so later loads
    /// see the saved copy.
    /// </summary>
    public void SaveLevel()
    {

        MasterManager mm = MasterManager.Instance;


        List<ElementData> levelElements = new List<ElementData>();
        for (int i = 0; i < spawnedElements.Count; i++)
        {
            GameObject elementObj = spawnedElements[i];
            levelElements.Add(new ElementData(elementObj.GetComponent<PreviewItem>().element.id, elementObj.transform.position, elementObj.GetComponent<SpriteRenderer>().size));
        }

        List<DecorationData> decorationsData = new List<DecorationData>();
        for (int i = 0; i < spawnedDecoratons.Count; i++)
        {
            GameObject decorationObj = spawnedDecoratons[i];
            string text = null;
            TextMeshProUGUI textMesh = decorationObj.GetComponent<TextMeshProUGUI>();
            if (textMesh)
            {
                text = textMesh.text;
            }
            decorationsData.Add(new DecorationData(decorationObj.GetComponent<PreviewItem>().element.id, decorationObj.transform.position, decorationObj.GetComponent<RectTransform>().rect.size, text));
        }


        // Any element edit still on the undo stack clears the beaten flag and highscore. This
        // happens before level is read, so the save passes the reset highscore of -1. Undone edits
        // are gone from edits and do not count, and text-only edits never reset progress.
        if (hasModifiedElements())
        {
            mm.levelToLoad.beaten = 0;
            mm.levelToLoad.highscore = -1;
        }

        LevelData level = mm.levelToLoad;
        mm.levelToLoad = SaveSystem.SaveLevelJSON(level.levelId, level.levelName, mm.stageToLoad.stageId, mm.stageToLoad.stageName, level.posInStage, mm.levelToLoad.beaten, level.highscore, levelElements.ToArray(), stageType.created, level.shotgunHighscore, star1, star2, star3, decorationsData.ToArray(), worldId);

    }

    /// <summary>
    /// Scans the undo stack for any entry of editClass.element; an empty stack returns false.
    /// </summary>
    public bool hasModifiedElements()
    {
        if (edits.Count > 0)
        {
            for (int i = 0; i < edits.Count; i++)
            {
                if (edits[i].editClass == editClass.element)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Element id 0 is not spawned. Its position is used for the ball spawn point. Every decoration
    /// is restored, and those with id 0 get their text. A level with a null elements array is
    /// treated as new and gets the top and bottom borders.
    /// </summary>
    public void LoadLevel()
    {
        LevelData level = mm.levelToLoad;
        // Stored so UpdateStarTime can compare star times against this level's highscore.
        this.level = level;

        if (level.elements != null)
        {
            for (int i = 0; i < level.elements.Length; i++)
            {
                //for each element, spawn it into the world
                ElementData elementData = level.elements[i];

                // elementId also indexes mm.elements, so every saved id must be in range of that
                // array.
                if (elementData.elementId != 0)
                {

                    GameObject elementObj = Instantiate(mm.elements[elementData.elementId].previewObject, elementData.pos, Quaternion.identity, worldCan);
                    spawnedElements.Add(elementObj);
                    // Loaded walls start with the prefab sprite. Walls narrower than 2.9 or shorter
                    // than 2 switch to the small sprite and hitbox, as when dragged.
                    elementObj.GetComponent<SpriteRenderer>().size = elementData.size;

                    // Razor resizing
                    SpriteRenderer sr = elementObj.GetComponent<SpriteRenderer>();
                    if (Mathf.Abs(sr.size.x) < 2.9f || Mathf.Abs(sr.size.y) < 2)
                    {

                        Element element = elementObj.GetComponent<PreviewItem>().element;
                        sr.sprite = element.iconSmall;
                        elementObj.GetComponent<BoxCollider2D>().size = element.hitboxSmall;
                    }
                }
                else
                {

                    spawnPoint.position = elementData.pos; //spawn in pos for ball
                }
            }

            // Decorations are read only when the elements array exists, and a null decorations
            // array is skipped.
            if (level.decorations != null)
            {
                for (int i = 0; i < level.decorations.Length; i++)
                {
                    DecorationData decoration = level.decorations[i];
                    // decorationId indexes mm.decorations; id 0 is the text decoration whose text
                    // is restored.
                    GameObject elementObj = Instantiate(mm.decorations[decoration.decorationId].previewObject, decoration.pos, Quaternion.identity, worldCan);
                    spawnedDecoratons.Add(elementObj);
                    elementObj.GetComponent<RectTransform>().sizeDelta = decoration.size;
                    if (decoration.decorationId == 0)
                    {
                        elementObj.GetComponent<TextMeshProUGUI>().text = decoration.text;
                    }
                }

            }


            // Star times and the world are copied into the fields and shown in their UI controls,
            // so the inputs start with the saved values.
            star1 = level.star1; star2 = level.star2; star3 = level.star3;
            star1Input.text = star1.ToString();
            star2Input.text = star2.ToString();
            star3Input.text = star3.ToString();

            worldId = level.worldId;
            worldDropdown.value = worldId;
        }
        else
        {

            //if making a new level, spawn the world borders
            GameObject bottomBorder = Instantiate(worldBorder, worldBorderBottomPos.position, Quaternion.identity);
            bottomBorder.GetComponent<SpriteRenderer>().size = worldBorderSize;
            // The borders are not parented to worldCan but are added to spawnedElements, so they
            // are saved with the level like any wall.
            spawnedElements.Add(bottomBorder);

            GameObject topBorder = Instantiate(worldBorder, worldBorderTopPos.position, Quaternion.identity);
            topBorder.GetComponent<SpriteRenderer>().size = worldBorderSize;
            spawnedElements.Add(topBorder);

            // murosCup levels also start with random pickup orbs.
            if (mm.murosCup)
            {
                GenMurosCupTemplate();
            }

        }
    }

    /// <summary>
    /// Places four pickup orbs with their BoxCollider2D disabled. genWidth and genHeight are ints,
    /// so Random.Range picks an int with the upper bound excluded: genWidth 10 gives x from -10 to
    /// 9. Each point is snapped with RoundPosToGrid; x 7 with step 0.75 becomes 6.75. The orbs join
    /// spawnedElements and are saved as elements.
    /// </summary>
    public void GenMurosCupTemplate()
    {
        for (int i = 0; i < 4; i++)
        {
            float x = Random.Range(-genWidth, genWidth);
            float y = Random.Range(-genHeight, genHeight);
            Vector2 pos = RoundPosToGrid(new Vector2(x, y));
            BoxCollider2D col = Instantiate(pickupOrb, pos, Quaternion.identity).GetComponent<BoxCollider2D>();
            col.enabled = false;
            spawnedElements.Add(col.gameObject);
        }
    }


    //this checks if a given string has at least one character
    public bool ValidText(string s)
    {
        // Returns on the first character, so any non-empty string passes, whitespace included.
        foreach (char C in s)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places the current tool's object on empty space, and does nothing when there is no current
    /// element, as in eraser mode. Text is stamped at pos only when the cached text is non-empty
    /// and textStamp is set, and records a place entry. Other decorations spawn at downPos and
    /// record no entry. Elements spawn at downPos and record a place entry before being positioned.
    /// </summary>
    public void OnBlankTargetDown(Vector2 pos)
    {
        if (currentElement)
        {
            if (currentElement is Decoration)
            {
                if (currentElement.previewObject.GetComponent<PreviewTextItem>())
                {
                    if (ValidText(inputText) && textStamp)
                    {
                        PreviewTextItem item = Instantiate(currentElement.previewObject, pos, Quaternion.identity, worldCan).GetComponent<PreviewTextItem>();
                        spawnedDecoratons.Add(item.gameObject);
                        draggingText = item.GetComponent<RectTransform>();
                        item.GetComponent<TextMeshProUGUI>().text = inputText;
                        edits.Add(new EditorAction(editType.place, draggingText.gameObject, draggingText.transform.position, draggingText.sizeDelta, editClass.text));
                        aS.PlayOneShot(place);

                    }
                }
                else
                {
                    PreviewDecorationItem item = Instantiate(currentElement.previewObject, downPos, Quaternion.identity, worldCan).GetComponent<PreviewDecorationItem>();
                    spawnedDecoratons.Add(item.gameObject);

                    aS.PlayOneShot(place);
                }

            }
            else
            {
                draggingSprite = Instantiate(currentElement.previewObject, downPos, Quaternion.identity, worldCan).GetComponent<SpriteRenderer>();
                spawnedElements.Add(draggingSprite.gameObject);

                aS.PlayOneShot(place);

                edits.Add(new EditorAction(editType.place, draggingSprite.gameObject, draggingSprite.transform.position, draggingSprite.size, editClass.element));

                // Scalable walls start a drag with the snapped click as the fixed corner; Update
                // then resizes and repositions the new wall from it.
                if (draggingSprite.GetComponent<PreviewItem>().isScalable)
                {
                    dragging = true;
                    downPos = RoundPosToGrid(pos);
                }
                else
                {
                    //WHEN YOU PLACE A NON-DRAGGABLE OBJECT DOWN, YOU SNAP IT INTO THE MOUSE POSITION
                    Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Vector2 snapMousePos = mousePos;
                    if (gridSnap)
                    {
                        snapMousePos = RoundPosToGrid(mousePos);
                    }

                    draggingSprite.transform.position = new Vector2(snapMousePos.x, snapMousePos.y);
                }

            }
        }
    }

    /// <summary>
    /// Starts a resize of the first selected text box or wall from a handle at pos. The sign of the
    /// direction from the handle to the centre picks the opposite corner, which becomes downPos and
    /// stays fixed while Update moves the dragged corner. For a wall centred at (0, 0) sized (3,
    /// 1.5) with the handle at (1.5, 0.75), downDir is (-1, -1) and downPos is (-1.5, -0.75).
    /// Mathf.Sign returns 1 for 0. The prior position and size are pushed as a move entry so Undo
    /// can restore them.
    /// </summary>
    public void EditSize(Vector2 pos, Vector2 nodeDir, bool isText = false)
    {
        textDrag = isText;

        if (textDrag)
        {
            //edit text
            textRect = selectedTItems[0].rectT;
            Vector2 dir = ((Vector2)textRect.position - pos).normalized;
            Vector2 downDir = new Vector2(Mathf.Sign(dir.x), Mathf.Sign(dir.y));

            edits.Add(new EditorAction(editType.move, textRect.gameObject, textRect.transform.position, textRect.sizeDelta, editClass.text));

            // sizeDelta is divided by 10 to get world units, the inverse of Update's scaling.
            downPos = pos + downDir * new Vector2(Mathf.Abs(textRect.sizeDelta.x / 10), Mathf.Abs(textRect.sizeDelta.y / 10));
            Debug.Log("DOWN POS: " + downPos);
        }
        else
        {
            //edit sprite
            edits.Add(new EditorAction(editType.move, selectedPItems[0].gameObject, selectedPItems[0].transform.position, selectedPItems[0].GetComponent<SpriteRenderer>().size, editClass.element));
            Vector2 dir = ((Vector2)selectedPItems[0].transform.position - pos).normalized;
            Vector2 downDir = new Vector2(Mathf.Sign(dir.x), Mathf.Sign(dir.y));
            Debug.Log("Wall " + downDir);
            downPos = pos + downDir * new Vector2(Mathf.Abs(selectedPItems[0].sr.size.x), Mathf.Abs(selectedPItems[0].sr.size.y));
            draggingSprite = selectedPItems[0].sr;
        }

        dragging = true;

    }
    /// <summary>
    /// Empty body; the class still implements IPointerUpHandler.
    /// </summary>
    public void OnPointerUp(PointerEventData data)
    {
    }




    /// <summary>
    /// Sets moving and, for each selected wall, stores the cursor-to-centre offset and pushes a
    /// move entry with its current position and size; obj is not used. Update's release check
    /// relies on these entries to undo a single wall.
    /// </summary>
    public void StartMove(Transform obj)
    {
        //when you move


        moving = true;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < selectedPItems.Count; i++)
        {
            selectedPItems[i].moveOffset = mousePos - new Vector2(selectedPItems[i].transform.position.x, selectedPItems[i].transform.position.y);

            edits.Add(new EditorAction(editType.move, selectedPItems[i].gameObject, selectedPItems[i].transform.position, selectedPItems[i].GetComponent<SpriteRenderer>().size, editClass.element));
        }


    }

    /// <summary>
    /// Works like StartMove for selected text boxes, saving sizeDelta as the size.
    /// </summary>
    public void StartTextMove()
    {


        //when you move


        moving = true;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 0; i < selectedTItems.Count; i++)
        {
            selectedTItems[i].moveOffset = mousePos - new Vector2(selectedTItems[i].transform.position.x, selectedTItems[i].transform.position.y);

            edits.Add(new EditorAction(editType.move, selectedTItems[i].gameObject, selectedTItems[i].transform.position, selectedTItems[i].GetComponent<RectTransform>().sizeDelta, editClass.text));
        }


    }

    /// <summary>
    /// Clearing currentElement makes OnBlankTargetDown do nothing, and the cursor shows binIcon
    /// while isBin is set.
    /// </summary>
    public void BinButton()
    {
        currentElement = null;
        EditorPreviewSprite.Instance.gameObject.SetActive(false);
        EditorPreviewText.Instance.gameObject.SetActive(false);
        EditorCursor.Instance.sr.enabled = true;
        EditorCursor.Instance.ChangeIcon(binIcon);
        isBin = true;
    }


    /// <summary>
    /// Reverts and removes the newest entry in edits; an empty stack does nothing. A move restores
    /// position and size, and a place removes the object from its list and destroys it. A remove
    /// instantiates a copy of the stored object under worldCan at the saved position and size, with
    /// text restored for decorations.
    /// </summary>
    public void Undo()
    {
        if (edits.Count > 0)
        {
            EditorAction latestAction = edits[edits.Count - 1];
            switch (latestAction.type)
            {
                case editType.move:

                    if (latestAction.editClass == editClass.element)
                    {
                        latestAction.obj.transform.position = latestAction.pos;
                        latestAction.obj.GetComponent<SpriteRenderer>().size = latestAction.size;
                    }
                    else
                    {
                        latestAction.obj.transform.position = latestAction.pos;
                        latestAction.obj.GetComponent<RectTransform>().sizeDelta = latestAction.size;
                    }

                    break;
                case editType.place:
                    if (latestAction.editClass == editClass.element)
                    {
                        spawnedElements.Remove(latestAction.obj);
                        Destroy(latestAction.obj);
                    }
                    else
                    {
                        spawnedDecoratons.Remove(latestAction.obj);
                        Destroy(latestAction.obj);
                    }
                    break;
                case editType.remove:
                    if (latestAction.editClass == editClass.element)
                    {
                        GameObject element = Instantiate(latestAction.obj, latestAction.pos, Quaternion.identity, worldCan);
                        element.GetComponent<SpriteRenderer>().size = latestAction.size;

                        spawnedElements.Add(element);
                    }
                    else
                    {
                        GameObject element = Instantiate(latestAction.obj, latestAction.pos, Quaternion.identity, worldCan);
                        element.GetComponent<RectTransform>().sizeDelta = latestAction.size;
                        Debug.Log(latestAction.text);
                        element.GetComponent<TextMeshProUGUI>().text = latestAction.text;
                        spawnedDecoratons.Add(element);
                    }

                    break;
            }

            edits.Remove(latestAction);
        }
    }

    /// <summary>
    /// Saves first so LevelScene loads the edited level, and sets isEditing and clears isShotgun on
    /// MasterManager before switching scene.
    /// </summary>
    public void PlayLevel()
    {
        SaveLevel();
        mm.isEditing = true;
        mm.isShotgun = false;
        TransManager.Instance.ExitScene("LevelScene");
    }

    /// <summary>
    /// Flips edgePan and the camera's setting regardless of state, and stores 1 for on or 0 for off
    /// under PanToggle, which Awake reads back.
    /// </summary>
    public void ToggleEdgePan(bool state)
    {
        LevelEditorCamera.Instance.edgePan = !edgePan;
        edgePan = !edgePan;

        if (edgePan)
        {
            Debug.Log("SET PAN TOGGLE TO 0");
            PlayerPrefs.SetInt("PanToggle", 1);
        }
        else
        {
            if (!edgePan)
            {
                Debug.Log("SET PAN TOGGLE TO 1");
                PlayerPrefs.SetInt("PanToggle", 0);
            }
        }
    }

    /// <summary>
    /// Flips gridSnap regardless of state and stores 1 for on or 0 for off under GridToggle.
    /// </summary>
    public void ToggleGridSnap(bool state)
    {

        gridSnap = !gridSnap;

        if (!gridSnap)
        {
            PlayerPrefs.SetInt("GridToggle", 0);
        }
        else
        {
            if (gridSnap)
            {
                PlayerPrefs.SetInt("GridToggle", 1);

            }
        }

    }

    /// <summary>
    /// Only the newest entry is inspected: its object is returned unless it is a remove entry. Null
    /// is returned in that case or when edits is empty.
    /// </summary>
    public GameObject GetLastEditObject()
    {
        if (edits.Count != 0)
        {
            Debug.Log("there are edits");
            for (int i = 0; i < edits.Count; i++)
            {
                Debug.Log("loop:" + i);
                if (edits[edits.Count - 1].type != editType.remove)
                {
                    return edits[edits.Count - 1].obj;
                }

            }
        }
        Debug.Log("No Last edit");
        return null;

    }

    /// <summary>
    /// Shows or hides the settings popup and flips settingsOpen to match.
    /// </summary>
    public void SettingsButton()
    {
        if (settingsOpen)
        {
            settingsPopup.SetActive(false);
        }
        else
        {
            settingsPopup.SetActive(true);
        }
        settingsOpen = !settingsOpen;
    }

    /// <summary>
    /// A star time is accepted only when it is at least the level's highscore, so a new level with
    /// highscore -1 accepts any value. Empty or non-numeric input is refused.
    /// </summary>
    public void UpdateStarTime(int index)
    {
        // Nothing is stored before LoadLevel has set level. Indexes 0, 1 and 2 map to star1, star2
        // and star3, and other values do nothing. With highscore 12.5, input 10 is refused and 15
        // is accepted; a refused value leaves the old star time and keeps the field's text as
        // typed.
        if (level != null)
        {
            switch (index)
            {
                case 0:
                    if (float.TryParse(star1Input.text, out float starNum) && level.highscore <= starNum)
                    {
                        star1 = starNum;
                    }
                    break;
                case 1:
                    if (float.TryParse(star2Input.text, out float star2Num) && level.highscore <= star2Num)
                    {
                        star2 = star2Num;
                    }
                    break;
                case 2:
                    if (float.TryParse(star3Input.text, out float star3Num) && level.highscore <= star3Num)
                    {
                        star3 = star3Num;
                    }
                    break;
            }
        }
    }
    public void UpdateWorldIndex()
    {
        // SaveLevel writes worldId, so a dropdown change takes effect on the next save.
        worldId = worldDropdown.value;
    }
}
