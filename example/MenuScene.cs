/*
 * Builds the menu scene in code: the root managers, camera and event system, then the canvas with
 * its menu manager and every screen, and finally switches everything on. Roots are created
 * inactive, so no component runs Awake until Build has wired every field. Build sets the shared
 * static fields before the screen builders use them. Helpers create UI nodes, buttons, texts,
 * fields and dropdowns with their listeners already attached.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The menu scene as the scene file holds it: managers, screens, their inspector fields and button calls.
public static partial class MenuScene
{
    // Built-in stages shown on the campaign map, in order; each needs the one before it completed.
    static readonly string[] CampaignStages = { "Mossy Keep", "Sky Ruins" };
    /// <summary>
    /// Number of level icons that each stage screen and stage edit screen builds.
    /// </summary>
    const int LevelSlots = 10;

    /// <summary>
    /// Static state shared with the screen builders. Build sets mm, mmm and canvas before any
    /// builder runs, and clips are loaded once and reused if Build runs again.
    /// </summary>
    static AudioClip menuSong;
    static MasterManager mm;
    static MMM mmm;
    static Transform canvas;

    public static void Build()
    {
        var mmGo = Root("MasterManager");
        mm = mmGo.AddComponent<MasterManager>();
        var musicGo = Root("MusicManager");
        var music = musicGo.AddComponent<MusicManager>();
        music.source = musicGo.AddComponent<AudioSource>();
        music.source.loop = true;
        music.lowPass = musicGo.AddComponent<AudioLowPassFilter>();
        var transGo = Root("TransManager");
        transGo.AddComponent<TransManager>().anim = transGo.AddComponent<Animator>();
        var camGo = Root("Main Camera");
        camGo.tag = "MainCamera";
        var cam = camGo.AddComponent<Camera>();
        // Orthographic size 5 shows 10 world units vertically, and z -10 places the camera in
        // front of the z = 0 plane.
        cam.orthographic = true; cam.orthographicSize = 5;
        camGo.transform.position = new Vector3(0, 0, -10);
        var esGo = Root("EventSystem");
        esGo.AddComponent<EventSystem>();

        var menu = Root("Menu", true);
        canvas = menu.transform;
        menu.AddComponent<Canvas>();
        mmm = menu.AddComponent<MMM>();
        var am = menu.AddComponent<AudioManager>();
        am.soundEffectSource = menu.AddComponent<AudioSource>();
        menu.AddComponent<DiscordController>();
        mmm.mm = mm;
        mmm.backwards = Assets.Clip("back");
        mmm.menuSong = menuSong ??= Assets.Clip("menu song");
        mmm.menuTransAnim = Node("Transition", canvas).AddComponent<Animator>();

        // Runs before the screen builders, since BuildStageEdit reads mm.mapSkins.
        Assets.Fill(mm);
        mm.version = Application.version;
        mm.murosCup = Host.Cup;
        mm.mmm = mmm;

        // Order matters: BuildStageEdit looks up the component that BuildCreate adds.
        BuildTitle();
        BuildPlay();
        BuildCampaign();
        BuildForeign();
        BuildCreate();
        BuildStage();
        BuildStageEdit();
        BuildDifficulty();
        BuildSettings();
        // Screen adds an Animator to every screen, so each GetComponent here finds one; pages
        // holds five screens in this order.
        mmm.pages = new[] { mmm.titleScreen, mmm.playScreen, mmm.campaignMapsScreen, mmm.foreignMapsScreen, mmm.cartographyScreen }.Select(s => s.GetComponent<Animator>()).ToArray();

        // Activating last means Awake runs only after all fields and listeners are in place;
        // children become active with their root.
        foreach (var go in new[] { mmGo, musicGo, transGo, camGo, esGo, menu }) go.SetActive(true);
    }

    // ---- object helpers ----
    static GameObject Root(string name, bool ui = false)
    {
        // Roots start inactive, and ui roots get a RectTransform for the canvas.
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the child's local position, rotation and scale rather than
        // preserving its world placement.
        go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Screens are children of the canvas and start hidden unless active is true. Each one gets the
    /// Animator that Build collects into mmm.pages.
    /// </summary>
    static GameObject Screen(string name, bool active = false)
    {
        var go = Node(name, canvas, active);
        go.AddComponent<Animator>();
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Node(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        var i = Node(name, parent).AddComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        var go = Node(name, parent);
        var b = go.AddComponent<Button>();
        b.image = go.AddComponent<Image>();
        // Listeners are added in argument order; with no calls the button does nothing.
        foreach (var c in calls) b.onClick.AddListener(c);
        return b;
    }

    static AudioClip enterSound, clickSound;
    static Button Sound(Button b)
    {
        var s = b.gameObject.AddComponent<MenuButtonSound>();
        s.onEnter = true;
        // The clips load on first use and are shared by every sounded button.
        s.enterSound = enterSound ??= Assets.Clip("button enter");
        s.clickSound = clickSound ??= Assets.Clip("button click");
        return b;
    }

    static Button ScreenBtn(string name, Transform parent, screen s) => Btn(name, parent, () => mmm.OpenScreenButton((int)s));

    static TMP_InputField Field(string name, Transform parent, UnityAction<string> submit, bool active = false)
    {
        var f = Node(name, parent, active).AddComponent<TMP_InputField>();
        // A null submit leaves the field without a listener, and fields start hidden unless active
        // is true.
        if (submit != null) f.onSubmit.AddListener(submit);
        return f;
    }

    static TMP_Dropdown Dropdown(string name, Transform parent, IEnumerable<string> options)
    {
        var go = Node(name, parent);
        var d = go.AddComponent<TMP_Dropdown>();
        d.image = go.AddComponent<Image>();
        d.options = options.Select(o => new TMP_Dropdown.OptionData(o)).ToList();
        return d;
    }

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Parented under the prefab holder rather than the canvas, so templates stay out of the
        // menu's screens.
        go.transform.SetParent(StandIn.PrefabHolder.transform, false);
        return go;
    }

    static Sprite S(string name) => Assets.Blank(name);
}
