/*
 * Runs one level scene. Awake reads quality toggles from PlayerPrefs, takes the level and run mode
 * from MasterManager, builds the level's elements, decorations and backgrounds, and starts the
 * world's song; Start counts tagged pickups and performs the first reset. Update advances the
 * timers once the player has given input, and it drives the pause and end screens from the
 * configured keys. Collecting every pickup completes and saves the level, and NextLevel then loads
 * the stage's next level or, after the last, saves stage results and unlocks skins. LevelReset
 * restores timers, gravity, screens and pickups, then raises onReset so listeners reset too.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
public class GM : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, and other scripts reach the level through it. Awake order between objects is
    /// not fixed, so reading it from another object's Awake may find it unset.
    /// </summary>
    public static GM Instance;
    public int pickupCount; //this is for the end level
    /// <summary>
    /// Number of active objects tagged Pickup found in Start. ObjectivePickup completes the level
    /// once pickupCount reaches it, and the orb counter shows the difference.
    /// </summary>
    public int pickupTarget;
    public GameObject endScreen;
    public TextMeshProUGUI endTime;
    public GameObject gameScreen;
    public bool isEndScreen;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI orbText;
    /// <summary>
    /// Objects whose state changed since the last reset; LevelReset clears it, and GhostWall adds
    /// itself each time the player leaves it. savedActions is the list GhostWall checks on reset to
    /// decide whether to stay gone.
    /// </summary>
    public List<GameObject> gameActions = new List<GameObject>();
    public List<GameObject> savedActions = new List<GameObject>();
    public List<GameObject> levelObjects = new List<GameObject>();
    /// <summary>
    /// One SpriteRenderer per spawned element, in the same order as levelObjects. The gravity
    /// methods rotate all of them together.
    /// </summary>
    public List<SpriteRenderer> levelSprites = new List<SpriteRenderer>();
    /// <summary>
    /// timer is this level's time and decides its highscore, while shotgunTimer is the per-level
    /// time in a stage run. Both grow only after the player's first input. When the player has
    /// placed a flag, LevelReset restores them from the checkpoint copies.
    /// </summary>
    public float timer;
    public float shotgunTimer;
    public float checkpointTimer;
    public float checkpointShotgunTimer;
    public PotionSlider[] potions; //POTIONSYS


    public LevelData level;
    public Transform spawnPoint;
    public Vector2 startingSpawnPos;

    public bool isShotgun;
    public MasterManager MM;
    /// <summary>
    /// In a stage run, this is the total of the earlier levels, taken from MasterManager in Awake,
    /// and Update adds it to shotgunTimer for display. Outside a run it stays 0.
    /// </summary>
    public float masterManagerTimer;
    /// <summary>
    /// Multiplies deltaTime before it is added to both timers.
    /// </summary>
    public float timeModifier = 1f;

    public bool isEasyMode;

    public Player player;

    public Transform worldCan;
    public World world;

    public ParralaxManager parallaxManager;

    public bool particlesDisabled;
    public bool parallaxDisabled;
    public bool decorationsDisabled;
    public bool orbLineDisabled;
    public GameObject vignette;

    GameObject[] pickups;
    public GameObject orbLineParentPause;
    public GameObject orbLineParentSpawn;
    public GameObject orbLine;

    public MusicManager music;

    private void Awake()
    {
        //LOAD PLAYER PREFS FOR QUAL 
        if (PlayerPrefs.GetInt("ParticleEffects") == -1)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so each setting here counts as off
            // only when it was stored as -1.
            particlesDisabled = true;
        }
        if (PlayerPrefs.GetInt("Parallax") == -1)
        {
            parallaxDisabled = true;
        }
        if (PlayerPrefs.GetInt("InGameText") == -1)
        {
            decorationsDisabled = true;
        }
        if (PlayerPrefs.GetInt("OrbLines") == -1)
        {
            orbLineDisabled = true;
        }
        if (PlayerPrefs.GetInt("Vignette") == -1)
        {
            vignette.SetActive(false);
        }
        //SETUP VARIABLES (LOAD THE LEVEL)
        MM = MasterManager.Instance;

        Instance = this;

        level = MM.levelToLoad;

        isShotgun = MM.isShotgun;
        if (isShotgun)
        {
            // The first level of a stage run clears the recorded per-level times and the running
            // total, so a new run starts from zero.
            if (level.posInStage == 0)
            {
                MM.shotgunTimes.Clear();
                MM.shotGunTimer = 0;

            }
            shotgunTimer = 0;
            masterManagerTimer = (float)MM.shotGunTimer;
        }
        
        timer = 0;

        // LoadLevel must run before the song is chosen, because it assigns world from the level's
        // worldId.
        LoadLevel();

        Cursor.visible = false;

        isEasyMode = MM.easyMode;

        levelText.text = level.levelName;

        music = MusicManager.Instance;
        music.ChangeSong(world.music);


    }
    // Start is called before the first frame update
    void Start()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive pickups are neither
        // counted nor given orb lines.
        pickups = GameObject.FindGameObjectsWithTag("Pickup");
        player = Player.Instance;

        TransManager.Instance.EnterScene();

        pickupTarget = pickups.Length;
        // This first reset does nothing unless at least one listener has subscribed to onReset by
        // this point; see the guard in LevelReset.
        LevelReset();
        orbText.text = (pickupTarget - pickupCount).ToString();
        if (!orbLineDisabled)
        {
            GenOrbLines(spawnPoint.position, false);
        }
        
    }

    //POTIONSYS Started
    public void DrinkPotion(potionType type, float duration)
    {
        PotionSlider slider = GetPotionSliderForType(type);
        slider.Show(duration);
    }

    /// <summary>
    /// Returns the first slider in potions whose type matches. When none matches, it logs an error
    /// and returns null.
    /// </summary>
    public PotionSlider GetPotionSliderForType(potionType targetType)
    {
        for (int i = 0; i < potions.Length; i++)
        {
            if (potions[i].type == targetType)
            {
                return potions[i];
            }
        }
        Debug.LogError("heck");
        return null;
    }
    //POTIONSYSENd

    public void GenOrbLines(Vector2 pos, bool isPause, bool show = true)
    {
        // The pause screen and the spawn view keep their lines under separate parents, so
        // regenerating one set leaves the other untouched.
        GameObject targetParent;
        if (isPause)
        {
            targetParent = orbLineParentPause;
        } else
        {
            targetParent = orbLineParentSpawn;
        }
        if (show)
        {
            targetParent.SetActive(true);
        }
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every old line is removed.
        for (int i = 0; i < targetParent.transform.childCount; i++)
        {
            
            Destroy(targetParent.transform.GetChild(i).gameObject);
        }
        // Only uncollected pickups get a line. Each line has two points, starts at pos, and is
        // given the main camera.
        for (int i = 0; i < pickups.Length; i++)
        {
            if (!pickups[i].GetComponent<ObjectivePickup>().pickedUp)
            {
                Game.Core.Rendering.MultiLineRenderer2D line = Instantiate(orbLine, transform.position, Quaternion.identity, targetParent.transform).GetComponent<Game.Core.Rendering.MultiLineRenderer2D>();
                line.CurrentCamera = Camera.main;
                line.Points[0] = pos;
                Vector2 end = pickups[i].transform.position;
                Vector2 dir = (end - pos).normalized;
                Vector2 oe;
                // A distant orb gets a line of a fixed length, 30 units along its direction. For
                // example, an orb 50 units away gets a line that ends 30 units out. An orb within
                // 30 units gets a line that reaches it.
                if (Vector2.Distance(pos, end) > 30)
                {
                    oe = pos + dir * 30;
                } else
                {
                    oe = end;
                }
                
                line.Points[1] = oe;
                
                line.ApplyPointPositionChanges();
            }
        }
    }

    /// <summary>
    /// Shows the chosen set of lines without rebuilding them, so they still start from where they
    /// were generated.
    /// </summary>
    public void DisplayOrbLines(bool isPause)
    {
        GameObject targetParent;
        if (isPause)
        {
            targetParent = orbLineParentPause;
        }
        else
        {
            targetParent = orbLineParentSpawn;
        }
        targetParent.SetActive(true);
    }

    /// <summary>
    /// Hides the chosen set without destroying its lines.
    /// </summary>
    public void HideOrbLines(bool isPause)
    {
        GameObject targetParent;
        if (isPause)
        {
            targetParent = orbLineParentPause;
        }
        else
        {
            targetParent = orbLineParentSpawn;
        }
        targetParent.SetActive(false);
    }

    public GameObject pausedScreen;
    public TextMeshProUGUI pausedExitText;
    public bool isPaused;
    /// <summary>
    /// Toggles pause. Pausing builds pause-screen orb lines from the player's current position,
    /// turns on the music's low-pass filter and freezes time. Unpausing reverses each of these
    /// steps.
    /// </summary>
    public void OnPause()
    {
        if (isPaused)
        {
            music.lowPass.enabled = false;
            if (!orbLineDisabled)
            {
                HideOrbLines(true);
            }
            pausedScreen.SetActive(false);
            isPaused = false;
            // Restores half speed if the player is still slowed, otherwise normal speed.
            Time.timeScale = player.isSlowed ? 0.5f : 1;
        } else
        {

            // The exit hint names whatever key is bound to jump.
            pausedExitText.text = MM.jump.ToString() + " to Exit";
            music.lowPass.enabled = true;
            if (!orbLineDisabled)
            {
                GenOrbLines(player.transform.position, true);
            }
            pausedScreen.SetActive(true);
            // With timeScale at 0, Time.deltaTime is 0, so the timers in Update stop while paused
            // without any extra check.
            Time.timeScale = 0;
            isPaused = true;
        }
    }

    void Update()
    {
        
        // Neither timer moves until the player gives the first input, and both are scaled by
        // timeModifier.
        if (player.startInput)
        {
            timer += Time.deltaTime * timeModifier;
            shotgunTimer += Time.deltaTime * timeModifier;
        }
        
        // The shown time is the run total of earlier levels plus this level's run time, so in a
        // stage run it keeps counting across levels. Outside a run masterManagerTimer is 0, so
        // only shotgunTimer is shown.
        timerText.text = "<mspace=10>" + FormatTime(masterManagerTimer + shotgunTimer) + "</mspace>";

        // The pause key is ignored on the end screen; the end-screen branch below handles that key
        // instead.
        if (Input.GetKeyDown(MM.pause) && !isEndScreen)
        {
            OnPause();
        }
        if (isPaused)
        {
            // While paused, jump leaves the level: back to the level editor when editing,
            // otherwise to the menu.
            if (Input.GetKeyDown(MM.jump))
            {
                if (MM.isEditing)
                {
                    ExitLevel();
                } else
                {
                    ReturnToMenu();
                }
                
            }
        }
        if (isEndScreen)
        {
            // canSpace is cleared whenever a scene exit starts, so repeated presses during the
            // transition do nothing until LevelReset sets it again.
            if (Input.GetKeyDown(MM.jump) && canSpace)
            {
                // Outside editing, once the summary has finished: in a stage run the first press
                // goes through NextLevel, which on the last level shows the run summary and sets
                // isSummary, and a later press returns to the menu. Outside a run, every press
                // goes through NextLevel. Before the summary finishes, a press only skips the
                // end-time count to its target.
                if (MM.isEditing)
                {
                    ExitLevel();
                }
                else
                {
                    //NEXT LEVEL
                    if (!isSummary && isShotgun && summaryFinish)
                    {
                        NextLevel();
                    }
                    else if (isSummary && isShotgun && summaryFinish)
                    {
                        TransManager.Instance.ExitScene("MenuScene");
                    }
                    else if (summaryFinish)
                    {
                        NextLevel();
                    } else
                    {
                        Debug.Log("SPEED UP");
                        speedupEndTime.currentTimer = speedupEndTime.targetTime;
                    }
                }
            }
            else if (Input.GetKeyDown(MM.pause))
            {
                if (MM.isEditing)
                {
                    ExitLevel();
                }
                else
                {
                    ReturnToMenu();
                }
            }
        }
    }

    public bool canSpace;
    public bool summaryFinish; //this is used to make sure these all done before you can go back to the menu
    public EndTime speedupEndTime;
    /// <summary>
    /// NextLevel sets this after processing a stage's last level. After that, in a stage run, the
    /// end-screen key leads to the menu.
    /// </summary>
    bool isSummary;
    public LevelSummary levelSummary;
    public SpeedrunFinishSummary speedrunFinishSummary;
    /// <summary>
    /// Called from the end screen. It records this level's run time, then either loads the stage's
    /// next level into MasterManager and reloads the level scene, or handles the end of the stage.
    /// </summary>
    public void NextLevel()
    {
        Debug.Log("NEXT LEVEL");
        StageData stage = MM.stageToLoad;
        if (isShotgun)
        {
            MM.shotGunTimer += shotgunTimer;
        }
        // Recorded for every level, in or out of a run. Only a run's first level clears the list,
        // and SaveStageHighscore reads it by each level's position.
        MM.shotgunTimes.Add(shotgunTimer);
        // For a stage of 3 levels, positions 0 and 1 load the next level. Position 2 fails 2 < 2
        // and takes the end-of-stage branch.
        if (level.posInStage < stage.levelIds.Length - 1)
        {
            int nextPos = level.posInStage + 1;

            MM.levelToLoad = SaveSystem.LoadLevelJSON(stage.levelIds[nextPos], stage.levelNames[nextPos], stage.stageId, stage.stageName, MM.stageType);
            canSpace=false;
            TransManager.Instance.ExitScene("LevelScene");
        }
        else
        {
            if (isShotgun)
            {
                float i = MM.stageToLoad.highscore;
                Debug.Log("SDAD: " + i);
                // A stored stage highscore of 0 or less counts as none, so the first finished run
                // is always saved. Otherwise the new total must be lower.
                if (MM.shotGunTimer < i || i <= 0)
                {
                    Debug.Log("Ayooooooo Evaltor Operatero");
                    SaveStageHighscore();
                }
                // The run summary replaces the level summary only on the first pass through this
                // branch.
                if (!isSummary)
                {
                    levelSummary.gameObject.SetActive(false);
                    speedrunFinishSummary.gameObject.SetActive(true);
                    speedrunFinishSummary.Initialise();
                } 
            }
            // On a built-in stage, every skin whose stageToBeatId matches this stage is unlocked.
            // The account is saved with the merged skin list and unchanged map skins, then
            // reloaded so MasterManager holds the new data.
            if (MM.stageType == stageType.builtIn)
            {
                string stageId = stage.stageId;
                Skin[] skins = MM.playerSkins;
                bool changeHappen = false;
                List<int> skinsFound = new List<int>();
                for (int i = 0; i < skins.Length; i++)
                {
                    if (skins[i].stageToBeatId == stageId)
                    {
                        changeHappen = true;
                        skinsFound.Add(skins[i].id);
                    }
                }
                if (changeHappen)
                {
                    AccountData acc = MM.account;
                    if (acc.unlockedPlayerSkins != null)
                    {
                        for (int k = 0; k < acc.unlockedPlayerSkins.Length; k++)
                        {
                            Debug.Log("EXISTING THING POGGERS");
                            // Newly found skins are merged with skins already unlocked, each once.
                            if (!skinsFound.Contains(acc.unlockedPlayerSkins[k]))
                            {
                                skinsFound.Add(acc.unlockedPlayerSkins[k]);
                            }
                        }
                    }
                    SaveSystem.SaveAccount(skinsFound.ToArray(), acc.unlockedMapSkins);
                    MM.LoadAccount();
                }

            }
            isSummary = true;
            // Outside a stage run, the last level goes straight to the menu once the summary is
            // finished. In a run, the next key press does that instead.
            if (summaryFinish && !isShotgun)
            {
                canSpace = false;
                TransManager.Instance.ExitScene("MenuScene");
            }
        }
        
    }

    public void ExitLevel()
    {
        canSpace=false;
        TransManager.Instance.ExitScene("LevelEditor");
    }

    public void ReturnToMenu()
    {
        canSpace=false;
        TransManager.Instance.ExitScene("MenuScene");
    }

    /// <summary>
    /// Raised by LevelReset after the player has reset, so listeners see the reset player.
    /// </summary>
    public event System.Action onReset;

    /// <summary>
    /// Everything here is guarded by onReset having a listener. With none subscribed, a call
    /// changes nothing, not even the timers.
    /// </summary>
    public void LevelReset()
    {
        if (onReset != null)
        {
            canSpace = true;
            // Outside a run the run time always restarts. In a run only the first level clears it
            // here, so on later levels deaths keep adding to the run time unless the checkpoint
            // restore below replaces it.
            if (!isShotgun)
            {
                shotgunTimer = 0;
            } else
            {
                if (level.posInStage == 0)
                {
                    shotgunTimer = 0;
                }
            }
            if (player.placedFlagCount > 0) //this retains your time between deaths but resets once the level is entirely restarted
            {
                timer = checkpointTimer;
                shotgunTimer = checkpointShotgunTimer;
            }
            else
            {
                timer = 0;
            }
            music.lowPass.enabled = false;
            gameActions.Clear();
            // Setting isPaused before OnPause forces its unpause branch. That branch hides the
            // pause lines and screen, turns the low-pass off and sets the time scale.
            isPaused = true;
            OnPause();
            ResetGravity();
            isEndScreen = false;
            endScreen.SetActive(false);
            gameScreen.SetActive(true);
            Time.timeScale = player.isSlowed ? 0.5f : 1;
            pickupCount = 0;
            player.OnReset();
            onReset();

            
            // The counter shows the pickups still to collect.
            orbText.text = (pickupTarget - pickupCount).ToString();
            if (!orbLineDisabled)
            {
               DisplayOrbLines(false);
            }
        }
    }

    /// <summary>
    /// Called once per collected pickup. With a target of 3, the third call reaches 3 &gt;= 3 and
    /// completes the level, and the counter then shows 0.
    /// </summary>
    public void ObjectivePickup()
    {
        pickupCount++;
        if (pickupCount >= pickupTarget)
        {
            CompleteLevel();
        }
        orbText.text = (pickupTarget - pickupCount).ToString();
    }

    /// <summary>
    /// Saves the result, freezes time and swaps the game screen for the end screen.
    /// </summary>
    public void CompleteLevel()
    {
        

        music.lowPass.enabled = true;


        // Both previous bests are read before saving, so the summary can compare against them.
        float alltimehighscore = level.highscore;
        float alltimeShotTime = level.shotgunHighscore;
        // A stored highscore above 0 means the level was finished before. With a best of 42.5, a
        // time of 40.1 is saved as the new best; with a time of 45.0, the level is saved again
        // with the old best.
        if (alltimehighscore > 0) //this isnt the first time you completed the level
        {
            if (timer < alltimehighscore)
            {
                SaveLevelHighscore();
            }
            else
            {
                SaveLevelBeaten();
            }
        }
        else //this is the first time you completed the level
        {
            SaveLevelHighscore();
        }

        isEndScreen = true;
        Time.timeScale = 0;
        endScreen.SetActive(true);

        levelSummary.Initialise(alltimehighscore, timer, alltimeShotTime, shotgunTimer);

        gameScreen.SetActive(false);
    }

    /// <summary>
    /// Rewrites every level of the current stage with its time from this run. It then saves the
    /// stage with the run total as its highscore and keeps the returned stage in MasterManager.
    /// </summary>
    public void SaveStageHighscore()
    {
        StageData currentStage = MM.stageToLoad;
        LevelData[] levels = SaveSystem.GetLevels(currentStage, MM.stageType);
        Debug.Log(levels.Length);
        for (int i = 0; i < levels.Length; i++)
        {
            LevelData targetLevel = levels[i];
            
            // MM.shotgunTimes must hold an entry for each level position in the stage, since it is
            // indexed by posInStage; a shorter list makes this lookup throw.
            LevelData savedData = SaveSystem.SaveLevelJSON(targetLevel.levelId, targetLevel.levelName, targetLevel.stageId, MM.stageToLoad.stageName, targetLevel.posInStage, 1, targetLevel.highscore, targetLevel.elements, MM.stageType, MM.shotgunTimes[targetLevel.posInStage], targetLevel.star1, targetLevel.star2, targetLevel.star3, targetLevel.decorations, targetLevel.worldId);
            levels[i] = savedData;
        }

        MM.stageToLoad = SaveSystem.SaveStageJSON(currentStage.stageId, currentStage.stageName, currentStage.levelNames, currentStage.levelIds, MM.shotGunTimer, MM.stageType, currentStage.skinId, false);

    }

    //Saves so you can move to next level
    public void SaveLevelHighscore()
    {
        Debug.Log("BEATEN2");
        // Stores timer as the level's highscore. The returned data replaces both the local level
        // and MasterManager's copy, so later comparisons use it.
        level = SaveSystem.SaveLevelJSON(level.levelId, level.levelName, level.stageId, MM.stageToLoad.stageName,level.posInStage, 1, timer, level.elements, MM.stageType, level.shotgunHighscore, level.star1, level.star2, level.star3, level.decorations, level.worldId);
        MM.levelToLoad = level;
    }

    public void SaveLevelShotgunHighscore()
    {
        Debug.Log("BEATEN3");
        level = SaveSystem.SaveLevelJSON(level.levelId, level.levelName, level.stageId, MM.stageToLoad.stageName, level.posInStage, 1, timer, level.elements, MM.stageType, level.shotgunHighscore, level.star1, level.star2, level.star3, level.decorations, level.worldId);
        MM.levelToLoad = level;
    }

    public void SaveLevelBeaten()
    {
        // Saves the level again with its existing highscore, so a slower finish does not overwrite
        // the best.
        level = SaveSystem.SaveLevelJSON(level.levelId, level.levelName, level.stageId, MM.stageToLoad.stageName ,level.posInStage,1, level.highscore, level.elements, MM.stageType, level.shotgunHighscore, level.star1, level.star2, level.star3, level.decorations, level.worldId);
        MM.levelToLoad = level;
    }

    /// <summary>
    /// For 125.4567 seconds: (int)time / 60 gives 2 minutes, 125 - 120 gives 5 seconds, and 1000 ×
    /// 0.4567 truncates to 456, printed as 02:05:456.
    /// </summary>
    public static string FormatTime(float time)
    {
        int minutes = (int)time / 60;
        int seconds = (int)time - 60 * minutes;
        int milliseconds = (int)(1000 * (time - minutes * 60 - seconds));
        return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
    }

    public void LoadLevel()
    {
        // This local shadows the field; here both come from MM.levelToLoad.
        LevelData level = MM.levelToLoad;
        if (level.elements != null)
        {
            for (int i = 0; i < level.elements.Length; i++)
            {
                ElementData element = level.elements[i];
                // Element id 0 marks the spawn point and is not built. Every other id indexes
                // MM.elements.
                if (element.elementId != 0)
                {
                    Element target = MM.elements[element.elementId];
                    GameObject newObject = Instantiate(target.spawnedObject, element.pos, Quaternion.identity);
                    SpriteRenderer rend = newObject.GetComponent<SpriteRenderer>();

                    rend.size = element.size;

                    if (target.paintable)
                    {
                        // Paintable elements narrower than 2.5 or shorter than 2 units, measured
                        // by absolute size, switch to the small icon and hitbox. For example, a
                        // size of (2, 5) fails the width test and takes the small version.
                        if (Mathf.Abs(rend.size.x) < 2.5f || Mathf.Abs(rend.size.y) < 2)
                        {
                            rend.sprite = target.iconSmall;
                            newObject.GetComponent<BoxCollider2D>().size = target.hitboxSmall;
                        }
                    }
                    
                    levelObjects.Add(newObject);
                    levelSprites.Add(rend);

                } else
                {
                    spawnPoint.position = element.pos;
                    startingSpawnPos = spawnPoint.position;
                }
            }
            if (level.decorations != null)
            {
                if (!decorationsDisabled)
                {
                    for (int i = 0; i < level.decorations.Length; i++)
                    {
                        DecorationData decoration = level.decorations[i];
                        // Every decoration is built; id 0, the text decoration, also gets its text.
                        GameObject newObject = Instantiate(MM.decorations[decoration.decorationId].spawnedObject, decoration.pos, Quaternion.identity, worldCan);
                        newObject.GetComponent<RectTransform>().sizeDelta = decoration.size;
                        if (decoration.decorationId == 0)
                        {
                            newObject.GetComponent<TextMeshProUGUI>().text = decoration.text;
                        }
                    }
                }
                
            }
            // The world, and with it the song chosen in Awake, is set only when the level has an
            // element array. Each parallax layer i takes background i.
            world = MM.worlds[level.worldId];
            for (int i = 0; i < parallaxManager.layers.Length; i++)
            {
                parallaxManager.layers[i].GetComponent<SpriteRenderer>().sprite = world.background[i];
            }

        }
    }

    public void ResetGravity()
    {
        // Forces both gravity components negative, whatever their current sign: (0, 9.81) becomes
        // (0, -9.81). gravSign is then -Sign(-9.81), which is 1.
        Vector2 currentG = Physics2D.gravity;
        Physics2D.gravity = new Vector2(-Mathf.Abs(currentG.x), -Mathf.Abs(currentG.y));
        player.gravSign = -Mathf.Sign(Physics2D.gravity.y);
        // FlipGravity rotates all sprites together, so the first one tells whether any need
        // turning back.
        if (levelSprites.Count > 0 && levelSprites[0].transform.eulerAngles.z == 180)
        {
            for (int i = 0; i < levelSprites.Count; i++)
            {
                levelSprites[i].transform.eulerAngles = Vector3.zero;
            }
        }
        
    }

    /// <summary>
    /// Negates only the vertical gravity. gravSign becomes 1 for downward gravity and -1 for
    /// upward.
    /// </summary>
    public void FlipGravity()
    {
        Vector2 currentG = Physics2D.gravity;
        Physics2D.gravity = new Vector2(currentG.x, -currentG.y);
        player.gravSign = -Mathf.Sign(Physics2D.gravity.y);
        // currentG is the value before the flip. If it pointed up, gravity now points down and
        // sprites return upright; otherwise they turn 180 degrees.
        if (currentG.y > 0)
        {
            for (int i = 0; i < levelSprites.Count; i++)
            {
                levelSprites[i].transform.eulerAngles = Vector3.zero;
            }
        } else
        {
            for (int i = 0; i < levelSprites.Count; i++)
            {
                levelSprites[i].transform.eulerAngles = new Vector3(0, 0, 180); 
            }
        }
        
    }

}
