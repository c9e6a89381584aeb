/*
 * Builds each menu screen as a tree of GameObjects under the shared canvas, adding the screen's
 * controller component and filling its fields and button listeners the way the scene's inspector
 * would. Build in MenuScene.cs calls these builders in a fixed order, and they share its static
 * mm, mmm and canvas fields, so those must be set first. BuildStageEdit reads the
 * CartographyMapsScreen that BuildCreate adds, and StageCommon must run before a stage screen's
 * level icons because it creates their parent. Helpers here make the map icon and row templates
 * and the level icons that several screens reuse.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// The menu's screens (see MenuScene.cs).
public static partial class MenuScene
{
    /// <summary>
    /// Colour for locked campaign maps, unbeaten level icons and deselected difficulties.
    /// </summary>
    static readonly Color Grey = new Color(0.4f, 0.4f, 0.4f, 1f);

    /// <summary>
    /// Only the title screen starts active, through Screen's second argument.
    /// </summary>
    static void BuildTitle()
    {
        var s = Screen("TitleScreen", true);
        mmm.titleScreen = s;
        var t = s.transform;
        mmm.titleImage = Img("Logo", t);
        Text("Heading", t, "The game");
        // The three screen buttons open their screen through mmm.OpenScreenButton, Quit calls
        // mmm.QuitGame, and all four get hover and click sounds.
        foreach (var b in new[] { ScreenBtn("Play", t, screen.play), ScreenBtn("Difficulty", t, screen.difficulty), ScreenBtn("Settings", t, screen.settings), Btn("Quit", t, mmm.QuitGame) })
            Sound(b);

        // The skin picker shows three icons: the outer two are buttons that call EquipLeft and
        // EquipRight, and the middle one only displays the current skin.
        var skins = Node("Skins", t);
        var sel = skins.AddComponent<SkinSelect>();
        sel.aS = skins.AddComponent<AudioSource>();
        sel.selectSkin = Assets.Clip("select skin");
        // Makes one icon under the picker; only icons built with button true get a Button, which
        // reuses the icon's Image as its graphic. The two listener lines below fetch that Button
        // on indices 0 and 2, so only those two entries may be buttons.
        SkinIcon Icon(string name, bool button)
        {
            var go = Node(name, skins.transform);
            var icon = go.AddComponent<SkinIcon>();
            icon.image = go.AddComponent<Image>();
            if (button) go.AddComponent<Button>().image = icon.image;
            return icon;
        }
        sel.skinIcons = new[] { Icon("SkinLeft", true), Icon("Skin", false), Icon("SkinRight", true) };
        sel.skinIcons[0].GetComponent<Button>().onClick.AddListener(sel.EquipLeft);
        sel.skinIcons[2].GetComponent<Button>().onClick.AddListener(sel.EquipRight);
        sel.nameText = Text("SkinName", skins.transform);
        // The locked panel starts hidden, and its text is created inside it.
        sel.lockedDisplay = Node("Locked", skins.transform, false);
        sel.lockedText = Text("LockedText", sel.lockedDisplay.transform);

        var tips = Node("Tips", t);
        mmm.firstTimeTips = new[]
        {
            Text("Tip1", tips.transform, "Welcome! Press Play, then Campaign to start.").gameObject,
            Text("Tip2", tips.transform, "Set your keys and difficulty from the title screen.").gameObject,
        };
        // Both tips start hidden, and the first one also serves as the tooltip.
        foreach (var tip in mmm.firstTimeTips) tip.SetActive(false);
        mm.toolTip = mmm.firstTimeTips[0];
    }

    /// <summary>
    /// Each of the three choices gets a sounded button, a PlayScreenButton and an Animator. The
    /// button's press passes its screen value to PlayScreen.OnPress, and the PlayScreenButton holds
    /// the same value. The backdrop, fade and button arrays line up by index, so Campaign, Foreign
    /// and Create must stay in that order.
    /// </summary>
    static void BuildPlay()
    {
        var s = Screen("PlayScreen");
        mmm.playScreen = s;
        var t = s.transform;
        var ps = s.AddComponent<PlayScreen>();
        ps.backdrop = Img("Backdrop", t);
        ps.selectedImages = new[] { S("backdrop campaign"), S("backdrop foreign"), S("backdrop create") };
        var fades = Node("Fades", t);
        // ToArray makes the Select run once, now; left lazy, the component-adding lambda would run
        // only when the sequence is enumerated, and again on each enumeration.
        ps.backdropFades = new[] { "CampaignFade", "ForeignFade", "CreateFade" }.Select(n => Node(n, fades.transform).AddComponent<Animator>()).ToArray();
        var kinds = new[] { ("Campaign", screen.campaign), ("Foreign", screen.foreign), ("Create", screen.create) };
        ps.animators = kinds.Select(k =>
        {
            var b = Sound(Btn(k.Item1, t, () => ps.OnPress((int)k.Item2)));
            var psb = b.gameObject.AddComponent<PlayScreenButton>();
            psb.screen = ps; psb.type = (int)k.Item2;
            return b.gameObject.AddComponent<Animator>();
        }).ToArray();
        // The Campaign button carries BaseUIButton and the Foreign button carries CustomUIButton;
        // the Create button gets neither.
        mmm.BaseUIButton = ps.animators[0].gameObject.AddComponent<StageTypeUIButton>();
        mmm.CustomUIButton = ps.animators[1].gameObject.AddComponent<StageTypeUIButton>();
        ScreenBtn("Back", t, screen.title);
    }

    /// <summary>
    /// Makes one button per entry in CampaignStages, named Map1, Map2 and so on. Only the first
    /// starts unlocked and white. Each later map starts grey and lists the map before it as its
    /// only prerequisite. With the two stages given, Map1 is open and Map2 needs Map1.
    /// </summary>
    static void BuildCampaign()
    {
        var s = Screen("CampaignScreen");
        mmm.campaignMapsScreen = s;
        mmm.baseStageParent = s.transform;
        var cms = s.AddComponent<CampaignMapsScreen>();
        cms.campaignMaps = new CampaignMapIcon[CampaignStages.Length];
        for (int i = 0; i < CampaignStages.Length; i++)
        {
            var b = Btn("Map" + (i + 1), s.transform);
            var icon = b.gameObject.AddComponent<CampaignMapIcon>();
            b.onClick.AddListener(icon.OnPress);
            icon.icon = b.image;
            icon.anim = b.gameObject.AddComponent<Animator>();
            icon.mapFolderName = CampaignStages[i];
            icon.titleText = Text("Title", b.transform);
            icon.time = Text("Time", b.transform);
            icon.stars = Text("Stars", b.transform);
            icon.unlockedColor = Color.white;
            icon.unlocked = i == 0;
            icon.icon.color = i == 0 ? Color.white : Grey;
            icon.titleText.color = i == 0 ? Color.white : Grey;
            // The array is filled in index order, so cms.campaignMaps[i - 1] is already set when
            // map i reads it.
            icon.prerequisiteMaps = i == 0 ? new CampaignMapIcon[0] : new[] { cms.campaignMaps[i - 1] };
            cms.campaignMaps[i] = icon;
        }
        ScreenBtn("Back", s.transform, screen.play);
    }

    /// <summary>
    /// Builds a clickable 40 by 40 map icon template of component type T, with name and time texts.
    /// Prefab keeps it off the canvas, and screens receive it in their mapIcon field.
    /// </summary>
    static GameObject MapIconPrefab<T>(string name) where T : MapIcon
    {
        var p = Prefab(name);
        var icon = p.AddComponent<T>();
        var b = p.AddComponent<Button>();
        // One Image serves as both the button's graphic and the icon's image.
        icon.icon = b.image = p.AddComponent<Image>();
        ((RectTransform)p.transform).sizeDelta = new Vector2(40, 40);
        b.onClick.AddListener(icon.OnPress);
        icon.stageName = Text("Name", p.transform);
        icon.stageTime = Text("Time", p.transform);
        return p;
    }

    /// <summary>
    /// Template for one stage list row, whose press goes to StageUiRowButton.OnPress. The foreign
    /// and create screens each build their own copy.
    /// </summary>
    static GameObject RowPrefab()
    {
        var p = Prefab("StageRow");
        var row = p.AddComponent<StageUiRowButton>();
        var b = p.AddComponent<Button>();
        b.image = p.AddComponent<Image>();
        b.onClick.AddListener(row.OnPress);
        row.stageName = Text("Name", p.transform);
        return p;
    }

    /// <summary>
    /// Shows imported stages two ways. A ForeignMapsScreen holds a free map and a sidebar panel,
    /// each marked by FMapsSidebar.isMap. A CustomStageScreen holds a list of rows. Both are typed
    /// imported.
    /// </summary>
    static void BuildForeign()
    {
        var s = Screen("ForeignScreen");
        mmm.foreignMapsScreen = s;
        var t = s.transform;
        var fs = s.AddComponent<ForeignMapsScreen>();
        mmm.fScreen = fs;
        fs.type = stageType.imported;
        fs.canvas = canvas;
        fs.mapIcon = MapIconPrefab<SidebarMapIcon>("ForeignMap");
        var map = Node("Map", t);
        map.AddComponent<Image>();
        map.AddComponent<FMapsSidebar>().isMap = true;
        // The map object is both the parent and the grid for placed icons.
        fs.mapParent = fs.mapGrid = map.transform;
        var side = Node("Sidebar", t);
        fs.sidebar = side.AddComponent<Animator>();
        var panel = Node("Panel", side.transform);
        panel.AddComponent<Image>();
        panel.AddComponent<FMapsSidebar>().isMap = false;
        fs.sidePanel = (RectTransform)panel.transform;
        fs.sidebarParent = panel.transform;
        Btn("ToggleSidebar", t, fs.SidebarButton);
        mmm.importButton = Btn("Import", t, fs.ImportStage);
        // Listeners run in the order they were added, so Reset reformats first and then saves the
        // new positions.
        Btn("Reset", t, fs.ResetFormat, fs.SavePositions);

        var rows = Node("Rows", t);
        var css = rows.AddComponent<CustomStageScreen>();
        mmm.customStageScreen = css;
        css.menuStageType = stageType.imported;
        css.stageUIRow = RowPrefab();
        css.stageUIRowParent = Node("List", rows.transform).transform;
        Btn("ImportRow", rows.transform, css.ImportStage);

        // Positions are saved before the play screen opens.
        Btn("Back", t, fs.SavePositions, () => mmm.OpenScreenButton((int)screen.play));
    }

    /// <summary>
    /// Shows created stages in two forms: a CartographyMapsScreen grid paged four at a time with
    /// arrows, and a CreateScreen row list. Each form has its own new-stage button and a hidden
    /// name field whose submit calls that screen's OnStageNameSubmit.
    /// </summary>
    static void BuildCreate()
    {
        var s = Screen("CreateScreen");
        mmm.cartographyScreen = s;
        var t = s.transform;
        var cms = s.AddComponent<CartographyMapsScreen>();
        cms.type = stageType.created;
        cms.pageLength = 4;
        cms.mapIcon = MapIconPrefab<CMapIcon>("YourMap");
        cms.mapGrid = Node("Grid", t).transform;
        cms.pageText = Text("Page", t);
        cms.leftArrow = Btn("Left", t, cms.ArrowLeft).gameObject;
        var right = Btn("Right", t);
        // The right arrow's press goes to a CartographyArrow on the button, while the left arrow
        // calls ArrowLeft directly.
        right.onClick.AddListener(right.gameObject.AddComponent<CartographyArrow>().OnPress);
        cms.rightArrow = right.gameObject;
        var nb = Btn("New", t, cms.NewStageButton);
        cms.createNew = nb.gameObject.AddComponent<Animator>();
        cms.mapNameInput = Field("NewName", t, _ => cms.OnStageNameSubmit());

        var rows = Node("Rows", t);
        var cs = rows.AddComponent<CreateScreen>();
        cs.stageUIRow = RowPrefab();
        cs.stageUIRowParent = Node("List", rows.transform).transform;
        Btn("NewRow", rows.transform, cs.NewStageButton);
        cs.stageNameInput = Field("RowName", rows.transform, _ => cs.OnStageNameSubmit());

        ScreenBtn("Back", t, screen.play);
    }

    // Fields StageScreen and StageCreateScreen share.
    static void StageCommon(StageCreateScreen sc, Transform t)
    {
        // StageCommon creates iconParent, so callers must run it before building level icons under
        // sc.iconParent.
        sc.aS = sc.gameObject.AddComponent<AudioSource>();
        sc.scrollRoll = Assets.Clip("scroll roll");
        sc.mapIcon = Img("MapIcon", t);
        sc.shotgunTimerText = Text("Series", t);
        sc.classicTimerText = Text("Best", t);
        sc.iconParent = Node("Levels", t).transform;
    }

    /// <summary>
    /// Sprites shared by every level icon, loaded on the first LevelIcon call: open, locked, star
    /// on and star off.
    /// </summary>
    static readonly Sprite[] levelSprites = new Sprite[4];
    static T LevelIcon<T>(string name, Transform parent, int pos) where T : CreateLevelIcon
    {
        // Unity's bool check treats the first slot as empty until it is loaded, so the four
        // sprites load once for all icons.
        if (!levelSprites[0]) { levelSprites[0] = S("level open"); levelSprites[1] = S("level locked"); levelSprites[2] = S("star on"); levelSprites[3] = S("star off"); }
        var go = Node(name, parent);
        var icon = go.AddComponent<T>();
        // pos is the slot index, from 0 to LevelSlots - 1. Names and ids start empty, and both
        // play and edit icons are typed created.
        icon.position = pos;
        icon.lName = icon.lId = "";
        icon.mmm = mmm;
        icon.sType = stageType.created;
        icon.icon = go.AddComponent<Image>();
        icon.beatenIcon = levelSprites[0]; icon.unbeatenIcon = levelSprites[1];
        icon.beatenStar = levelSprites[2]; icon.unbeatenStar = levelSprites[3];
        icon.beatenColour = Color.white; icon.unbeatenColour = Grey;
        icon.levelNameText = Text("Name", go.transform);
        icon.highscoreText = Text("Best", go.transform);
        icon.shotgunHighscoreText = Text("Series", go.transform);
        icon.stars = new[] { Img("Star1", go.transform), Img("Star2", go.transform), Img("Star3", go.transform) };
        return icon;
    }

    /// <summary>
    /// Builds the play view of a stage: LevelSlots PlayLevelIcon buttons named Level1 to Level10 at
    /// positions 0 to 9, plus a Play button kept as mmm.stageStartingButton.
    /// </summary>
    static void BuildStage()
    {
        var s = Screen("StageScreen");
        mmm.stageScreen = s;
        var t = s.transform;
        var ss = s.AddComponent<StageScreen>();
        ss.titleText = Text("Title", t);
        StageCommon(ss, t);
        ss.playIcons = new PlayLevelIcon[LevelSlots];
        for (int i = 0; i < LevelSlots; i++)
        {
            var icon = LevelIcon<PlayLevelIcon>("Level" + (i + 1), ss.iconParent, i);
            var b = icon.gameObject.AddComponent<Button>();
            b.image = icon.icon;
            b.onClick.AddListener(icon.OnPress);
            // Fully transparent white.
            icon.invisColour = new Color(1, 1, 1, 0);
            ss.playIcons[i] = icon;
        }
        mmm.stageStartingButton = Btn("Play", t, ss.PlayButton);
    }

    /// <summary>
    /// The title is a button that carries the title text, so pressing the title calls OnTitlePress;
    /// the rename field starts hidden. Each slot gets its own hidden name field that submits to
    /// that icon. The delete popup starts hidden and holds the question with Yes and No.
    /// </summary>
    static void BuildStageEdit()
    {
        var s = Screen("StageEditScreen");
        mmm.stageCreateScreen = s;
        var t = s.transform;
        var sc = s.AddComponent<StageCreateScreen>();
        var title = Btn("Title", t, sc.OnTitlePress);
        sc.titleText = title.gameObject.AddComponent<TextMeshProUGUI>();
        sc.renameInput = Field("Rename", t, _ => sc.RenameStage());
        StageCommon(sc, t);
        // Options come from the names in mm.mapSkins in order, so dropdown index i names
        // mapSkins[i].
        sc.skinDropdown = Dropdown("Skin", t, mm.mapSkins.Select(m => m.name));
        sc.skinDropdown.onValueChanged.AddListener(_ => sc.ChangeSkin());
        sc.icons = new CreateLevelIcon[LevelSlots];
        for (int i = 0; i < LevelSlots; i++)
        {
            var icon = LevelIcon<CreateLevelIcon>("Slot" + (i + 1), sc.iconParent, i);
            icon.nameInput = Field("LevelName", icon.transform, _ => icon.OnNameSubmit());
            sc.icons[i] = icon;
        }
        Btn("Play", t, sc.PlayButton);
        Btn("Export", t, sc.ExportButton);
        Btn("Delete", t, sc.DeletePopup);
        sc.deletePopup = Node("DeletePopup", t, false);
        Text("Question", sc.deletePopup.transform, "Delete this stage?");
        Btn("Yes", sc.deletePopup.transform, sc.DeleteStage);
        Btn("No", sc.deletePopup.transform, sc.CloseDeletePopup);
        // Reads the component BuildCreate added, so BuildCreate must already have run; with
        // cartographyScreen still null this line throws.
        sc.cartScreen = mmm.cartographyScreen.GetComponent<CartographyMapsScreen>();
        ScreenBtn("Back", t, screen.create);
    }

    /// <summary>
    /// Three animated choices each call their own select handler. The flag count comes from a
    /// four-entry dropdown and a number field, and this is the only field in the menu that starts
    /// active.
    /// </summary>
    static void BuildDifficulty()
    {
        var s = Screen("DifficultyScreen");
        mmm.difficultyScreen = s;
        var t = s.transform;
        var ds = s.AddComponent<DifficultyScreen>();
        ds.mm = mm;
        ds.deselectedColor = Grey;
        Animator Choice(string name, UnityEngine.Events.UnityAction a) => Btn(name, t, a).gameObject.AddComponent<Animator>();
        ds.apprentice = Choice("Apprentice", ds.OnApprenticeSelect);
        ds.mage = Choice("Mage", ds.OnMageSelect);
        ds.customConjuror = Choice("Custom", ds.OnCustomConjurorSelect);
        ds.flagDropdown = Dropdown("Flags", t, new[] { "0", "1", "3", "Infinite" });
        ds.flagDropdown.onValueChanged.AddListener(_ => ds.OnFlagChange());
        ds.flagInput = Field("FlagCount", t, _ => ds.FlagSubmit(), true);
        ScreenBtn("Back", t, screen.title);
    }

    /// <summary>
    /// Six keybind buttons each carry a KeybindButton with its keyType and a Key text. A mute
    /// button swaps between two sprites. A 0 to 10 sensitivity slider defaults to 5 and has its own
    /// reset button.
    /// </summary>
    static void BuildSettings()
    {
        var s = Screen("SettingsScreen");
        mmm.settingsScreen = s;
        var t = s.transform;
        var ss = s.AddComponent<SettingsScreen>();
        // The mixer is a new instance created at runtime.
        ss.mixer = ScriptableObject.CreateInstance<AudioMixer>();
        // The same SettingsScreen is reachable from both managers.
        mm.settingsScreen = ss;
        s.AddComponent<KeybindManager>();
        foreach (var (name, type) in new[] { ("Jump", keyType.jump), ("Snap", keyType.snap), ("Pause", keyType.pause), ("Flag", keyType.flag), ("TimeSlow", keyType.timeSlow), ("Restart", keyType.restart) })
        {
            var b = Btn(name, t);
            var kb = b.gameObject.AddComponent<KeybindButton>();
            kb.type = type;
            kb.text = Text("Key", b.transform);
            b.onClick.AddListener(kb.OnPress);
        }
        var mute = Btn("Mute", t);
        var mb = mute.gameObject.AddComponent<MuteButton>();
        mb.image = mute.image;
        mb.muteIcon = S("muted"); mb.unmuteIcon = S("unmuted");
        mute.onClick.AddListener(mb.OnPress);
        var slider = Node("Sensitivity", t).AddComponent<Slider>();
        slider.minValue = 0; slider.maxValue = 10;
        var cs = slider.gameObject.AddComponent<CameraSensitivity>();
        cs.slider = slider;
        cs.defaultSensitivity = 5;
        slider.onValueChanged.AddListener(_ => cs.OnValueChange());
        Btn("ResetSensitivity", t, cs.ResetToDefault);
        ScreenBtn("Back", t, screen.title);
    }
}
