/*
 * Builds the level scene's tree under an inactive "Level" root and activates that root last, so
 * every component starts with its fields already set. The shared prefabs (orb line, ghost flag and
 * wall particle) are made once under StandIn.PrefabHolder and reused by later loads. Player, GM,
 * the follow camera, the parallax layers, the death manager and the game, pause and end screens
 * are linked field by field. The end screen holds both a level summary and a ten-row series
 * summary. Obj and Text are small helpers that create a parented child, with a RectTransform when
 * the child is UI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Builds "LevelScene" as its scene file would hold it: GM, Player, camera, parallax, screens and
// the level's pools, with the inspector fields set. GM.LoadLevel then builds the level itself.
public static class LevelScene
{
    /// <summary>
    /// These are static, so they outlive a scene reload; MakePrefabs uses orbLinePrefab to tell
    /// whether all three already exist.
    /// </summary>
    static GameObject orbLinePrefab, ghostFlagPrefab, wallParticlePrefab;

    public static void Build()
    {
        GameObject root = new GameObject("Level");
        root.SetActive(false);
        Transform r = root.transform;
        MakePrefabs();

        // A single spawn transform is shared by player.spawnPoint and gm.spawnPoint.
        GameObject spawn = Obj("Spawn", r);

        // Player before GM, so Player.Start subscribes to onReset before GM.Start resets the level.
        GameObject pgo = Obj("Player", r);
        Player player = pgo.AddComponent<Player>();
        player.rb = pgo.AddComponent<Rigidbody2D>();
        player.rb.gravityScale = 3;
        player.rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        pgo.AddComponent<BoxCollider2D>();
        player.coll = pgo.AddComponent<CompositeCollider2D>();
        player.sr = pgo.AddComponent<SpriteRenderer>();
        player.bgSr = Obj("Back", pgo.transform).AddComponent<SpriteRenderer>();
        player.anim = pgo.AddComponent<Animator>();
        player.aS = pgo.AddComponent<AudioSource>();
        player.speed = 8;
        player.jumpHeight = 1000;
        player.spawnPoint = spawn.transform;
        player.jumpColour = Color.white;
        player.noJumpColour = new Color(0.55f, 0.55f, 0.6f);
        player.bgNoJumpColor = new Color(0.3f, 0.3f, 0.35f);
        player.playerTrans = new Color(1, 1, 1, 0.4f);
        player.bgTrans = new Color(1, 1, 1, 0);
        player.timeslowDuration = 2;
        // The slow-time timer starts at its full duration of 2.
        player.timeslowTimer = 2;
        player.bounceMaterial = new PhysicsMaterial2D();
        player.playerMaterial = new PhysicsMaterial2D();
        player.wallParticle = wallParticlePrefab;
        player.ghostFlagPrefab = ghostFlagPrefab;
        player.potionParent = Obj("Potions", pgo.transform).transform;
        GameObject pcan = Obj("Canvas", pgo.transform, true);
        pcan.AddComponent<Canvas>();
        player.timerText = Text("Timer", pcan.transform, "");
        // The player's own timer text starts disabled.
        player.timerText.enabled = false;

        player.flag = Obj("Flag", r);
        player.flag.AddComponent<SpriteRenderer>();
        // The flag starts hidden.
        player.flag.SetActive(false);

        GameObject ggo = Obj("GM", r);
        GM gm = ggo.AddComponent<GM>();
        gm.spawnPoint = spawn.transform;
        gm.orbLine = orbLinePrefab;
        gm.orbLineParentSpawn = Obj("OrbLines", r);
        gm.orbLineParentPause = Obj("PauseOrbLines", r);
        // The pause-time orb-line parent starts hidden; the spawn-time parent stays active.
        gm.orbLineParentPause.SetActive(false);

        GameObject world = Obj("World", r, true);
        world.AddComponent<Canvas>();
        // The world canvas is scaled by 0.1, like the text prefabs placed on it.
        world.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        gm.worldCan = world.transform;

        GameObject cam = Obj("Camera", r);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 10;
        CameraFollow follow = cam.AddComponent<CameraFollow>();
        follow.target = pgo.transform;
        // The z offset of -10 keeps the following camera on the same plane it starts on.
        follow.offset = new Vector3(0, 0, -10);
        follow.smoothSpeed = 5;

        GameObject par = Obj("Parallax", r);
        ParralaxManager pm = par.AddComponent<ParralaxManager>();
        pm.layers = new Parallax[3];
        for (int i = 0; i < pm.layers.Length; i++)
        {
            GameObject layer = Obj("Layer" + i, par.transform);
            layer.AddComponent<SpriteRenderer>();
            pm.layers[i] = layer.AddComponent<Parallax>();
            pm.layers[i].cam = cam.transform;
            // The parallax factors are 0.8, 0.5 and 0.2 for layers 0, 1 and 2.
            pm.layers[i].paralaxEffect = 0.8f - 0.3f * i;
        }
        gm.parallaxManager = pm;

        // Tombstones
        GameObject deaths = Obj("Deaths", r);
        DeathManager dm = deaths.AddComponent<DeathManager>();
        dm.player = player;
        // Five tombstones are built in advance, each inactive until used.
        dm.tombstones = new GameObject[5];
        for (int i = 0; i < dm.tombstones.Length; i++)
        {
            GameObject t = Obj("Tomb" + i, deaths.transform);
            t.AddComponent<SpriteRenderer>();
            t.AddComponent<Animator>();
            PlayerDeath pd = t.AddComponent<PlayerDeath>();
            pd.obj = Obj("Dust", t.transform);
            pd.obj.AddComponent<ParticleSystem>();
            t.SetActive(false);
            dm.tombstones[i] = t;
        }
        player.deathManager = dm;

        // Screens
        GameObject ui = Obj("UI", r, true);
        ui.AddComponent<Canvas>();
        GameObject game = Obj("Game", ui.transform, true);
        gm.gameScreen = game;
        gm.timerText = Text("Timer", game.transform, "");
        gm.levelText = Text("Name", game.transform, "");
        gm.orbText = Text("Orbs", game.transform, "");
        // Both bars are children of the player's potion parent rather than the UI, star first and
        // then feather, and Bar hides each one.
        gm.potions = new PotionSlider[] { Bar("StarBar", player.potionParent, potionType.star), Bar("FeatherBar", player.potionParent, potionType.feather) };

        GameObject paused = Obj("Paused", ui.transform, true);
        Text("Title", paused.transform, "Paused");
        gm.pausedExitText = Text("Exit", paused.transform, "");
        paused.SetActive(false);
        gm.pausedScreen = paused;

        GameObject end = Obj("End", ui.transform, true);
        gm.endScreen = end;
        gm.levelSummary = Summary(end.transform, gm);
        // gm.endTime is the same text component as the summary's EndTime text.
        gm.endTime = gm.levelSummary.endTime.text;
        gm.speedrunFinishSummary = Series(end.transform);
        // The end screen is hidden only after its contents are built.
        end.SetActive(false);

        gm.vignette = Obj("Vignette", ui.transform, true);
        gm.vignette.AddComponent<Image>();

        Obj("Discord", r).AddComponent<DiscordController>();

        root.SetActive(true);
    }

    static void MakePrefabs()
    {
        // The guard returns early once the prefabs exist, so repeated builds reuse them.
        if (orbLinePrefab) return;
        Transform holder = StandIn.PrefabHolder.transform;
        orbLinePrefab = Obj("OrbLine", holder);
        orbLinePrefab.AddComponent<Game.Core.Rendering.MultiLineRenderer2D>();
        ghostFlagPrefab = Obj("GhostFlag", holder);
        ghostFlagPrefab.AddComponent<SpriteRenderer>();
        ghostFlagPrefab.AddComponent<GhostFlag>();
        wallParticlePrefab = Obj("WallParticle", holder);
        wallParticlePrefab.AddComponent<ParticleSystem>();
    }

    static LevelSummary Summary(Transform parent, GM gm)
    {
        GameObject go = Obj("Summary", parent, true);
        LevelSummary s = go.AddComponent<LevelSummary>();
        s.gm = gm;
        s.aS = go.AddComponent<AudioSource>();
        s.positiveColor = Color.green;
        s.negativeColor = Color.red;
        s.classicOverlay = Obj("Classic", go.transform, true);
        // Two texts are named "Best", under Classic and under Series, so their paths differ.
        s.newHighscoreText = Text("BestLabel", s.classicOverlay.transform, "Best");
        s.classicHighscoreText = Text("Best", s.classicOverlay.transform, "");
        s.shotgunOverlay = Obj("Series", go.transform, true);
        s.shotgunHighscoreText = Text("SeriesBest", s.shotgunOverlay.transform, "");
        s.goldenHighscoreText = Text("Best", s.shotgunOverlay.transform, "");
        s.endTime = Timer(go.transform);
        s.newHighscorePopup = Obj("NewBest", go.transform, true);
        Text("Text", s.newHighscorePopup.transform, "New best!");
        s.newHighscorePopup.SetActive(false);
        s.differenceText = Text("Difference", go.transform, "");
        s.continueText = Text("Continue", go.transform, "");
        s.exitText = Text("Exit", go.transform, "");
        // Each of the three stars puts its fill image and icon on one object; starTargets is left
        // at zero.
        s.starFills = new Image[3];
        s.starIcons = new SummaryStarIcon[3];
        s.starTargets = new float[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject star = Obj("Star" + i, go.transform, true);
            s.starFills[i] = star.AddComponent<Image>();
            s.starIcons[i] = star.AddComponent<SummaryStarIcon>();
        }
        return s;
    }

    static SpeedrunFinishSummary Series(Transform parent)
    {
        GameObject go = Obj("SeriesSummary", parent, true);
        SpeedrunFinishSummary s = go.AddComponent<SpeedrunFinishSummary>();
        s.anim = go.AddComponent<Animator>();
        s.endTime = Timer(go.transform);
        s.shotgunHighscoreText = Text("SeriesBest", go.transform, "");
        s.goldenHighscoreText = Text("Best", go.transform, "");
        s.continueText = Text("Continue", go.transform, "");
        s.exitText = Text("Exit", go.transform, "");
        // Ten result rows are built, each with its own texts and colours.
        s.stages = new PostStageTime[10];
        for (int i = 0; i < s.stages.Length; i++)
        {
            GameObject row = Obj("Row" + i, go.transform, true);
            PostStageTime p = row.AddComponent<PostStageTime>();
            p.nameText = Text("Name", row.transform, "");
            p.timeText = Text("Time", row.transform, "");
            p.shotgunHighscoreText = Text("SeriesBest", row.transform, "");
            p.goldenHighscoreText = Text("Best", row.transform, "");
            p.differenceText = Text("Difference", row.transform, "");
            p.positiveColor = Color.green;
            p.negativeColor = Color.red;
            s.stages[i] = p;
        }
        // The series summary starts hidden inside the end screen.
        go.SetActive(false);
        return s;
    }

    static EndTime Timer(Transform parent)
    {
        GameObject go = Obj("Time", parent, true);
        EndTime e = go.AddComponent<EndTime>();
        e.text = go.AddComponent<TextMeshProUGUI>();
        e.aS = go.AddComponent<AudioSource>();
        e.passiveParticles = Obj("Particles", go.transform).AddComponent<ParticleSystem>();
        return e;
    }

    static PotionSlider Bar(string name, Transform parent, potionType type)
    {
        GameObject go = Obj(name, parent, true);
        PotionSlider p = go.AddComponent<PotionSlider>();
        p.type = type;
        p.slider = go.AddComponent<Slider>();
        p.image = Obj("Fill", go.transform, true).AddComponent<Image>();
        // The bar is hidden until it is needed.
        go.SetActive(false);
        return p;
    }

    static GameObject Obj(string name, Transform parent, bool rect = false)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false to SetParent keeps the child's local values, which are identity for a new
        // object.
        go.transform.SetParent(parent, false);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI t = Obj(name, parent, true).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }
}
