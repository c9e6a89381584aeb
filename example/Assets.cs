/*
 * Fills a MasterManager's asset arrays with ScriptableObjects built at run time: thirteen
 * elements, one text decoration, two worlds, the map skins and three player skins. Fill first
 * checks for an existing MasterManager.Instance and, if it finds one, copies its arrays instead of
 * building new ones, so every load after the first shares the same objects. Otherwise each
 * element's index becomes its id and is passed to LevelPrefabs.Make and EditorPrefabs.Make to get
 * its level and editor prefabs. Blank and Clip make the sprites and audio clips that the scene
 * builders also use.
 */
using UnityEngine;

// MasterManager's assets (the project's ScriptableObjects), made in code; sprites and clips are blank placeholders.
public static class Assets
{
    /// <summary>
    /// An element's index in this array is its id and is also the id handed to both prefab
    /// builders, so this order must match their id switch and name table.
    /// </summary>
    static readonly string[] ElementNames = { "Spawn Point", "Edge Wall", "Wall", "Hazard Wall", "Ghost Wall", "Moveable Wall", "Orb", "Small Pickup", "Large Pickup", "Gravity Pickup", "Feather Potion", "Invincible Potion", "Star" };
    public const int MapSkinCount = 32; // created stages start on skin 30
    public const string FirstStageId = "mossykeep";

    public static void Fill(MasterManager mm)
    {
        var old = MasterManager.Instance;
        // Unity's bool check is false for a destroyed object, so an earlier manager's arrays are
        // reused only while that manager still exists.
        if (old)
        {
            // A later menu load shares the assets of the first, as scene files share asset files.
            mm.elements = old.elements; mm.decorations = old.decorations; mm.worlds = old.worlds;
            mm.mapSkins = old.mapSkins; mm.playerSkins = old.playerSkins;
            return;
        }
        mm.elements = new Element[ElementNames.Length];
        for (int i = 0; i < ElementNames.Length; i++)
        {
            var e = Make<Element>(ElementNames[i]);
            e.id = i;
            e.elementName = ElementNames[i];
            // Ids 1 to 5 are the five wall kinds (edge, plain, hazard, ghost, moveable); for
            // example i = 6, the orb, gives false.
            e.paintable = i >= 1 && i <= 5;
            e.hitboxSmall = e.hitboxBig = Vector2.one;
            e.iconSmall = Blank(e.name + " small"); e.iconBig = Blank(e.name + " big");
            e.wheelIcon = Blank(e.name + " wheel"); e.previewIcon = Blank(e.name + " preview");
            // For i = 0 LevelPrefabs.Make returns null, so the spawn point element has no spawned
            // object.
            e.spawnedObject = LevelPrefabs.Make(i);
            e.previewObject = EditorPrefabs.Make(i);
            mm.elements[i] = e;
        }
        var text = Make<Decoration>("Text");
        text.elementName = "Text";
        text.spawnedObject = LevelPrefabs.MakeText();
        text.previewObject = EditorPrefabs.MakeText();
        // One sprite object is shared by all four icon slots of the text decoration.
        text.iconSmall = text.iconBig = text.wheelIcon = text.previewIcon = Blank("Text icon");
        mm.decorations = new Decoration[] { text };

        string[] worlds = { "Forest", "Caves" };
        mm.worlds = new World[worlds.Length];
        for (int i = 0; i < worlds.Length; i++)
        {
            var w = Make<World>(worlds[i]);
            w.music = Clip(worlds[i] + " music");
            w.background = new Sprite[3];
            for (int j = 0; j < w.background.Length; j++) w.background[j] = Blank(worlds[i] + " layer " + j);
            mm.worlds[i] = w;
        }

        mm.mapSkins = new MapSkin[MapSkinCount];
        // Each of the 32 map skins gets its own icon, named "map0" to "map31".
        for (int i = 0; i < MapSkinCount; i++) { mm.mapSkins[i] = Make<MapSkin>("Map " + i); mm.mapSkins[i].icon = Blank("map" + i); }

        // Arguments are id, name, stage id to beat and unlock text; the first skin has an empty
        // stage id.
        mm.playerSkins = new[] { Skin(0, "Wisp", "", ""), Skin(1, "Ember", FirstStageId, "Beat Mossy Keep"), Skin(3, "Frost", "skyruins", "Beat Sky Ruins") }; // ids need not follow the list order
    }

    static Skin Skin(int id, string name, string stage, string unlock)
    {
        var s = Make<Skin>(name);
        s.id = id; s.skinName = name; s.stageToBeatId = stage; s.unlockDescription = unlock;
        s.icon = Blank("skin " + name);
        // Each skin gets two separate empty AnimatorOverrideControllers, named after the skin, for
        // its living and death animations.
        s.anim = new AnimatorOverrideController(); s.anim.name = name;
        s.deathAnim = new AnimatorOverrideController(); s.deathAnim.name = name + " death";
        return s;
    }

    static T Make<T>(string name) where T : ScriptableObject
    {
        var o = ScriptableObject.CreateInstance<T>();
        o.name = name;
        return o;
    }

    public static Sprite Blank(string name)
    {
        // A 32 by 32 texture at 32 pixels per unit with a centred pivot gives a sprite one world
        // unit square.
        var s = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 32);
        s.name = name;
        return s;
    }

    /// <summary>
    /// 44100 samples on one channel at 44100 Hz, not streamed, make a clip one second long.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
}
