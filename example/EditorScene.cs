/*
 * Builds the level editor's object tree under an inactive root and activates that root last, so,
 * as in Unity, no component on it wakes before every inspector field is set. It wires LEM to the
 * editor camera, the pane that holds placed elements, the spawn point, the toolbar and
 * quick-select wheel icons, the text tool, the bin, settings, save and play buttons, and the
 * settings popup. Prefabs and icons come from MasterManager.Instance's elements and decorations,
 * so Assets.Fill must have run before Build. Node, Icon, Btn and Star are small builders that
 * create a child, add its components and hook up its listeners.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The level editor scene as the scene file holds it: LEM, the editor camera, the tools and their button calls.
public static class EditorScene
{
    public static void Build()
    {
        MasterManager mm = MasterManager.Instance;
        // The preview prefabs point at their element, as the prefab assets do.
        foreach (Element e in mm.elements.Concat(mm.decorations)) e.previewObject.GetComponent<PreviewItem>().element = e;

        GameObject root = new GameObject("LevelEditor");
        root.SetActive(false);

        GameObject camGo = Node("Camera", root.transform, false);
        camGo.tag = "MainCamera";
        // At z = -10 the camera looks towards the z = 0 plane that the editor content uses.
        camGo.transform.position = new Vector3(0, 0, -10);
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographicSize = 10;
        LevelEditorCamera edCam = camGo.AddComponent<LevelEditorCamera>();
        edCam.m_camera = cam;
        edCam.sensitivity = 10;
        GameObject blank = Node("Blank", camGo.transform, false);
        // At local z 10 the blank target sits on the world z = 0 plane, 40 units wide and 20 high;
        // an orthographic size of 10 also makes the view 20 units high.
        blank.transform.localPosition = new Vector3(0, 0, 10);
        blank.transform.localScale = new Vector3(40, 20, 1);
        blank.AddComponent<BlankTarget>();
        edCam.bTarget = blank.transform;

        Transform world = Node("Pane", root.transform, false).transform;
        // The spawn point is an instance of element 0's preview prefab placed in the pane, and it
        // is added to spawnedElements from the start like any placed element.
        GameObject spawn = Object.Instantiate(mm.elements[0].previewObject, world);
        spawn.name = "Spawn";
        edCam.spawnPoint = spawn.transform;

        GameObject lemGo = Node("LEM", root.transform, false);
        LEM lem = lemGo.AddComponent<LEM>();
        lem.aS = lemGo.AddComponent<AudioSource>();
        lem.place = Assets.Clip("place");
        lem.editorMusic = Assets.Clip("editor song");
        lem.binIcon = Assets.Blank("bin");
        lem.worldCan = world;
        lem.spawnPoint = spawn.transform;
        lem.spawnedElements.Add(spawn);
        // The world border reuses the edge wall's preview prefab (element 1).
        lem.worldBorder = mm.elements[1].previewObject;
        lem.worldBorderTopPos = Node("BorderTop", world, false).transform;
        // The two border markers sit 30 units apart, at y = 15 and y = -15, and each border is 60
        // by 1.5 units.
        lem.worldBorderTopPos.position = new Vector3(0, 15, 0);
        lem.worldBorderBottomPos = Node("BorderBottom", world, false).transform;
        lem.worldBorderBottomPos.position = new Vector3(0, -15, 0);
        lem.worldBorderSize = new Vector2(60, 1.5f);
        // This is a layer mask rather than a layer index: 1 << 8 = 256 selects only layer 8, which
        // EditorPrefabs gives to the wall previews.
        lem.wallLayer = 1 << EditorPrefabs.WallLayer;
        lem.genWidth = 10;
        lem.genHeight = 6;
        lem.pickupOrb = mm.elements[6].previewObject;
        lem.currentElement = mm.elements[2]; // the wall tool is picked at the start (the cup template's grid step reads it)

        GameObject previewGo = Node("PreviewSprite", root.transform, false);
        EditorPreviewSprite preview = previewGo.AddComponent<EditorPreviewSprite>();
        preview.sr = previewGo.AddComponent<SpriteRenderer>();
        preview.lem = lem;
        // Node defaults to a RectTransform here; the preview text is scaled by 0.1 to match the
        // text prefabs.
        GameObject previewText = Node("PreviewText", root.transform);
        previewText.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        previewText.AddComponent<EditorPreviewText>().tmp = previewText.AddComponent<TextMeshProUGUI>();
        GameObject cursorGo = Node("Cursor", root.transform);
        cursorGo.AddComponent<EditorCursor>().sr = cursorGo.AddComponent<Image>();

        Transform ui = Node("UI", root.transform).transform;
        Transform toolbar = Node("Toolbar", ui).transform;
        GameObject wheelGo = Node("Wheel", ui);
        wheelGo.SetActive(false);
        lem.wheel = wheelGo.AddComponent<QuickSelectWheel>();
        // With 13 elements the array has 13 slots: slots 0 to 11 hold elements 1 to 12, because
        // the spawn point (id 0) gets no icon, and the last slot, 12, gets the text tool below.
        lem.toolbarIcons = new ElementToolbarIcon[mm.elements.Length];
        for (int i = 1; i < mm.elements.Length; i++)
        {
            lem.toolbarIcons[i - 1] = Icon(mm.elements[i], toolbar);
            ElementToolbarIcon w = Icon(mm.elements[i], wheelGo.transform);
            // Wheel copies are not kept in toolbarIcons; a click on one runs the icon's own
            // OnPress, added in Icon, and then hides the wheel.
            w.GetComponent<Button>().onClick.AddListener(() => wheelGo.SetActive(false));
        }

        ElementToolbarIcon textIcon = Icon(mm.decorations[0], toolbar, "TextTool");
        lem.toolbarIcons[mm.elements.Length - 1] = textIcon;
        EditorTextInput textTool = textIcon.gameObject.AddComponent<EditorTextInput>();
        textIcon.gameObject.AddComponent<Animator>();
        textIcon.GetComponent<Button>().onClick.AddListener(textTool.OnPress);
        lem.textInput = Node("TextInput", textIcon.transform).AddComponent<TMP_InputField>();
        lem.textInput.onSelect.AddListener(s => lem.OnTextSelect());
        // Each edit both updates the text and switches to the text painter; the string argument is
        // ignored by all three listeners.
        lem.textInput.onValueChanged.AddListener(s => { lem.OnTextChange(); lem.SelectTextPainter(); });
        lem.textInput.onEndEdit.AddListener(s => lem.OnTextUnselect());

        Btn("Bin", toolbar, lem.BinButton);
        Btn("Settings", ui, lem.SettingsButton);
        Btn("Save", ui, lem.SaveLevel);
        Btn("Play", ui, lem.PlayLevel);

        lem.settingsPopup = Node("SettingsPopup", ui);
        Transform popup = lem.settingsPopup.transform;
        lem.gridToggle = Node("Grid", popup).AddComponent<Toggle>();
        // SetIsOnWithoutNotify starts grid snap on without calling ToggleGridSnap during the
        // build.
        lem.gridToggle.SetIsOnWithoutNotify(true);
        lem.gridToggle.onValueChanged.AddListener(lem.ToggleGridSnap);
        lem.edgeToggle = Node("EdgePan", popup).AddComponent<Toggle>();
        lem.edgeToggle.onValueChanged.AddListener(lem.ToggleEdgePan);
        // Each star field captures its own index, 0, 1 or 2, and its end-edit listener passes only
        // that index.
        lem.star1Input = Star("Star1", popup, lem, 0);
        lem.star2Input = Star("Star2", popup, lem, 1);
        lem.star3Input = Star("Star3", popup, lem, 2);
        lem.worldDropdown = Node("World", popup).AddComponent<TMP_Dropdown>();
        // The options are the world names in array order, so the dropdown value is a world index;
        // the listener ignores the value and calls UpdateWorldIndex.
        lem.worldDropdown.options = mm.worlds.Select(w => new TMP_Dropdown.OptionData(w.name)).ToList();
        lem.worldDropdown.onValueChanged.AddListener(i => lem.UpdateWorldIndex());
        // The popup is hidden only after all its children exist.
        lem.settingsPopup.SetActive(false);

        root.SetActive(true);
    }

    static GameObject Node(string name, Transform parent, bool rect = true)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false to SetParent keeps the new object's local position, rotation and scale.
        go.transform.SetParent(parent, false);
        return go;
    }

    static ElementToolbarIcon Icon(Element e, Transform parent, string name = null)
    {
        // By default the button takes the preview prefab's name, for example "Wall"; the text tool
        // passes "TextTool" instead.
        Button b = Btn(name ?? e.previewObject.name, parent, null);
        b.image.sprite = e.wheelIcon;
        ElementToolbarIcon icon = b.gameObject.AddComponent<ElementToolbarIcon>();
        icon.element = e;
        icon.paintable = e.paintable;
        icon.nametext = Node("Name", b.transform);
        icon.nametext.AddComponent<TextMeshProUGUI>();
        // The name label exists but starts hidden.
        icon.nametext.SetActive(false);
        b.onClick.AddListener(icon.OnPress);
        return icon;
    }

    static Button Btn(string name, Transform parent, UnityAction call)
    {
        GameObject go = Node(name, parent);
        Button b = go.AddComponent<Button>();
        b.image = go.AddComponent<Image>();
        // A null call means the button gets no listener of its own here; Icon adds one afterwards.
        if (call != null) b.onClick.AddListener(call);
        return b;
    }

    static TMP_InputField Star(string name, Transform parent, LEM lem, int index)
    {
        TMP_InputField f = Node(name, parent).AddComponent<TMP_InputField>();
        f.onEndEdit.AddListener(s => lem.UpdateStarTime(index));
        return f;
    }
}
