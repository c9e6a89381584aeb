using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// A class containing a multitude of values relating to theplayer character.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// The singleton instance of the player.
    /// </summary>
    public static Player Instance;
    /// <summary>
    /// If the player has jump this run.
    /// </summary>
    public bool savedHasJump = true;
    /// <summary>
    /// The direction the player's gravity is pulling them.
    /// </summary>
    public float gravSign = 1;

    /// <summary>
    /// List of walls that are currently touching the player.
    /// </summary>
    public List<Wall> walls = new List<Wall>();
    public List<Vector2> wallDirs = new List<Vector2>();
    public List<Wall> savedWalls = new List<Wall>();

    /// <summary>
    /// Event that triggers when the player places a checkpoint.
    /// </summary>
    public event System.Action onFlag;
    /// <summary>
    /// Event that triggers on the first processed movement at the beginning of a level.
    /// </summary>
    public event System.Action onFirstMove;

    /// <summary>
    /// The player's internal RigidBody 2D.
    /// </summary>
    public Rigidbody2D rb;
    /// <summary>
    /// The player's speed.
    /// </summary>
    public float speed;
    /// <summary>
    /// The player's jump height.
    /// </summary>
    public float jumpHeight;
    /// <summary>
    /// If the player can jump.
    /// </summary>
    public bool hasJump;
    /// <summary>
    /// The direction the player must move to jump when next to a ceiling.
    /// </summary>
    public float collSign;
    /// <summary>
    /// List of ghost flags spawned by the player.
    /// </summary>
    public List<GameObject> ghostFlags = new List<GameObject>();
    /// <summary>
    /// The player's reset position.
    /// </summary>
    public Transform spawnPoint;
    /// <summary>
    /// The player's jump colour.
    /// </summary>
    public Color jumpColour;
    /// <summary>
    /// The player's no jump colour.
    /// </summary>
    public Color noJumpColour;
    /// <summary>
    /// The player's background no jump colour.
    /// </summary>
    public Color bgNoJumpColor;
    /// <summary>
    /// The player's sprite renderer.
    /// </summary>
    public SpriteRenderer sr;
    /// <summary>
    /// The player's background sprite renderer.
    /// </summary>
    public SpriteRenderer bgSr;
    /// <summary>
    /// The UI Text for invulnerability, pickup and other timers.
    /// </summary>
    public TextMeshProUGUI timerText;
    /// <summary>
    /// If the player is invulnerable.
    /// </summary>
    public bool isInvulnerable = false;
    /// <summary>
    /// The remaining duration of their invulnerability.
    /// </summary>
    public float invulernableTimer;
    /// <summary>
    /// How much invulnerability time the player had when they placed a checkpoint.
    /// </summary>
    public float savedInvulnerableTimer;
    /// <summary>
    /// If the player has low gravity.
    /// </summary>
    public bool isFeather = false;
    /// <summary>
    /// The remaining duration of their low gravity.
    /// </summary>
    public float featherTimer;
    /// <summary>
    /// How much low gravity time the player had when they placed a checkpoint.
    /// </summary>
    public float savedFeatherTimer;
    /// <summary>
    /// If the player is bouncy.
    /// </summary>
    public bool isShroom = false;
    /// <summary>
    /// The remaining duration of their bounciness.
    /// </summary>
    public float shroomTimer;
    /// <summary>
    /// How much bounciness the player had when they placed a checkpoint.
    /// </summary>
    public float savedShroomTimer;
    /// <summary>
    /// The scale of the player when they placed a checkpoint.
    /// </summary>
    Vector2 savedSize;
    /// <summary>
    /// If the player should flip their sprite on the x axis.
    /// </summary>
    public bool flipXSaved;
    /// <summary>
    /// The player's animator.
    /// </summary>
    public Animator anim;
    /// <summary>
    /// The player's audio source.
    /// </summary>
    public AudioSource aS;
    /// <summary>
    /// The jump sound effect.
    /// </summary>
    public AudioClip jump;
    /// <summary>
    /// The death sound effect.
    /// </summary>
    public AudioClip die;
    /// <summary>
    /// The level restart sound effect.
    /// </summary>
    public AudioClip restart;
    /// <summary>
    /// The checkpoint place sound effect.
    /// </summary>
    public AudioClip flagPlace;
    /// <summary>
    /// The checkpoint pickup sound effect.
    /// </summary>
    public AudioClip flagPickup;
    /// <summary>
    /// If grabbing alternates between animations.
    /// </summary>
    public bool grabAlternation;
    /// <summary>
    /// The wall particles spawned when touching walls.
    /// </summary>
    public GameObject wallParticle;
    /// <summary>
    /// The ghost flag prefab.
    /// </summary>
    public GameObject ghostFlagPrefab;
    /// <summary>
    /// The active checkpoint flag object.
    /// </summary>
    public GameObject flag;
    /// <summary>
    /// If the the player has the checkpoint action to move, thereby disabling having a checkpoint.
    /// </summary>
    public bool usedCheckpoint;
    /// <summary>
    /// A reference to MasterManager.
    /// </summary>
    public MasterManager MM;
    /// <summary>
    /// A reference to GM.
    /// </summary>
    public GM gm;
    /// <summary>
    /// If the player has had a button pressed to initiate movement, thereby starting the level timer.
    /// </summary>
    public bool startInput;
    /// <summary>
    /// The transform containing all the potion icon parents of active effects.
    /// </summary>
    public Transform potionParent;
    /// <summary>
    /// The player's internal bounce material.
    /// </summary>
    public PhysicsMaterial2D bounceMaterial;
    /// <summary>
    /// The player's internal standard material.
    /// </summary>
    public PhysicsMaterial2D playerMaterial;
    /// <summary>
    /// The player's internal composite collider.
    /// </summary>
    public CompositeCollider2D coll;
    /// <summary>
    /// The total amount of tombstones currently left in the level.
    /// </summary>
    public int tombCount;
    /// <summary>
    /// The skin currently equipped. Retrieves this from MM at runtime.
    /// </summary>
    public Skin equippedSkin;
    /// <summary>
    /// The death animator controller used when a skin has no custom death animation.
    /// </summary>
    public RuntimeAnimatorController defaultDeath;
    /// <summary>
    /// If the player has started the level, not initiated movement.
    /// </summary>
    public bool levelStarted;
    /// <summary>
    /// If the player's timeslow is currently active.
    /// </summary>
    public bool isSlowed;
    /// <summary>
    /// The player's timeslow duration.
    /// </summary>
    public float timeslowDuration;
    /// <summary>
    /// The player's timeslow remaining duration.
    /// </summary>
    public float timeslowTimer;
    /// <summary>
    /// If easy mode is active. Allows access to time slow.
    /// </summary>
    public bool easyMode;

    /// <summary>
    /// The total amount of checkpoints the player can place in the level.
    /// </summary>
    public int totalFlagCount;
    /// <summary>
    /// The amount of checkpoints currently active in the level.
    /// </summary>
    public int placedFlagCount;

    /// <summary>
    /// The manager that spawns the player's death objects.
    /// </summary>
    public DeathManager deathManager;

    /// <summary>
    /// If the player has decided to disable particle effects.
    /// </summary>
    public bool particlesDisabled;

    /// <summary>
    /// If the player has disabled all outline effects.
    /// </summary>
    public bool outlineDisabled;

    /// <summary>
    /// The colour the player is when they have "real" jump mode enabled.
    /// </summary>
    public Color playerTrans;
    /// <summary>
    /// The colour of the player background when they have "real" jump mode enabled.
    /// </summary>
    public Color bgTrans;

    //==============================================
    /// <summary>
    /// Gets the current active instance of the player character and begins setting up internal data.
    /// </summary>
    private void Awake() {
        // A stored value of -1 turns the outline off, so the no-jump colour becomes the
        // see-through "real" jump colour and the background sprite is hidden.
        if(PlayerPrefs.GetInt("CharOutline") == -1) {
            noJumpColour = playerTrans;
            outlineDisabled = true;
            bgSr.enabled = false;
        }

        MM = MasterManager.Instance;
        // Only custom, apprentice and mage set a flag count here. Any other difficulty keeps the
        // count set in the Inspector, and a count of 0 turns checkpoints off entirely.
        switch(MM.currentDifficulty) {
            case difficulty.custom:
                totalFlagCount = MM.difficultyData.flagCount;
                break;
            case difficulty.apprentice:
                totalFlagCount = 3;
                break;
            case difficulty.mage:
                totalFlagCount = 1;
                break;
        }
        // Starts at unit scale so that a reset before any checkpoint restores the default size.
        savedSize = Vector2.one;
        // Instance is assigned in Awake so that other objects can reach the player during their
        // own Start.
        Instance = this;
        equippedSkin = MM.equippedSkin;
        anim.runtimeAnimatorController = MM.equippedSkin.anim;
        easyMode = MM.easyMode;
    }

    /// <summary>
    /// Assigns variables programmatically and event functions. 
    /// </summary>
    void Start()
    {
        // GM.Instance is read in Start, not Awake, because the GM singleton may not be assigned
        // until its own Awake has run.
        gm = GM.Instance;
        particlesDisabled = gm.particlesDisabled;
        transform.position = spawnPoint.position;
        // Subscribes once and never unsubscribes, so the GM must not outlive this player, or it
        // will keep calling a destroyed object.
        gm.onReset += OnReset;
        // The body is frozen until the first input, which keeps the player still on the spawn
        // point before the run starts.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    //-------------------
    /// <summary>
    /// Handles Player movement as well as sending relevant data to GM.
    /// </summary>
    void Update()
    {
        // GetAxis is smoothed, so the value ramps between -1 and 1, and the sprite flips as soon
        // as it leaves zero.
        float movement = Input.GetAxis ("Horizontal");
        //Determining Direction of Movement
        if (movement > 0)
        {
            sr.flipX = true;
            bgSr.flipX = true;
        }
        else if (movement < 0)
        {
            sr.flipX = false;
            bgSr.flipX = false;
        }
        //Starting Input Detection
        if (!startInput)
        {
            // The axis has to reach exactly 1 in size, so a partly pressed stick or a ramping key
            // does not start the run, although any key-down does.
            if (Input.anyKeyDown || Mathf.Abs(Input.GetAxis("Horizontal")) == 1 || Mathf.Abs(Input.GetAxis("Vertical")) == 1)
            {
                //Trigger Event First Movement & Start input
                onFirstMove?.Invoke();
                
                if(!gm.orbLineDisabled)
                    gm.HideOrbLines(false);

                // With a checkpoint placed, the run timer resumes from the time saved at that flag
                // instead of starting again from zero.
                if(placedFlagCount == 0)
                    gm.timer = 0;
                else
                    gm.timer = gm.checkpointTimer;

                // The shotgun timer is set only at the first start of the level. Later resets
                // leave it running, so it measures the whole attempt including deaths.
                if(!levelStarted) {
                    if(placedFlagCount == 0)
                        gm.shotgunTimer = 0;
                    else
                        gm.shotgunTimer = gm.checkpointShotgunTimer;
                    levelStarted = true;
                }

                startInput = true;
                // Unfreezing position but keeping rotation frozen lets physics move the player
                // without letting it spin.
                rb.constraints = RigidbodyConstraints2D.FreezeRotation;
                // WakeUp is needed because the body may have gone to sleep while it was fully
                // frozen.
                rb.WakeUp();
            }
        } else {

            //Pressing Restart Key. Resets the level and plays reset sound.
            if (Input.GetKeyDown(MM.restart))
            {
                RestartButton();
            }

            //Invulnerability
            if (isInvulnerable)
            {
                // The effect ends on the frame after the timer reaches zero or below, so it lasts
                // up to one frame longer than its duration.
                if(invulernableTimer <= 0)
                    StopInvulnerability();
                else
                    invulernableTimer -= Time.deltaTime;
            }
            //Feathers
            if (isFeather)
            {
                if(featherTimer <= 0)
                    StopFeather();
                else
                    featherTimer -= Time.deltaTime;
            }
            //Bouncy
            if (isShroom)
            {
                if(shroomTimer <= 0)
                    StopShroom();
                else
                    shroomTimer -= Time.deltaTime;
            }
        }
        //Rigidbody movement.
        rb.velocity = new Vector2 (movement * speed, rb.velocity.y);

        //Jumping
        if(Input.GetKeyDown(MM.jump) && hasJump)
        {
            // Mathf.Sign(0) returns 1, so zero input has to be forced to 0 here to mean no
            // direction.
            float dir = Mathf.Sign(movement);
            if(movement == 0)
                dir = 0;

            // When collSign is negative, a jump needs input pointing the positive way, away from
            // the surface. The bounce effect allows the jump in any direction.
            if(collSign < 0)
            {
                Debug.Log(dir);
                if(dir > 0)
                {
                    Jump();
                }
                else if (isShroom)
                {
                    Jump();
                }
            }
            else
            {
                // When collSign is zero, any input may jump. When it is positive, the input has to
                // point the negative way.
                if(dir < 0 || collSign == 0)
                {
                    Jump();
                }
                else if (isShroom)
                {
                    Jump();
                }
            }
        }

        //Checkpoint & Time Slow
        if (Input.GetKeyDown(MM.flag) && totalFlagCount != 0)
        {
            // A flag within 2 units that is active gets picked up instead of a new one being
            // placed. When the flag is inactive, its old position is ignored.
            if (Vector2.Distance(transform.position, flag.transform.position) <= 2.0f && flag.gameObject.activeSelf)
            {
                if(placedFlagCount > 0)
                    PickupCheckpoint();
            }
            else
            {
                // A checkpoint can be placed only while collSign is non-zero.
                if (collSign != 0)
                {
                    // A negative totalFlagCount means no limit on checkpoints.
                    if(totalFlagCount < 0)
                    {
                        UseCheckpoint();
                    }
                    else
                    {
                        if(placedFlagCount < totalFlagCount)
                        {
                            UseCheckpoint();
                        }
                    }
                }
                
            }
        }

        //Time slow
        if (easyMode) {
            if (Input.GetKeyDown(MM.timeSlow)) {
                gm.music.lowPass.enabled = true;
                isSlowed = true;
                // Half time scale with a timer modifier of 2 keeps the recorded time in real
                // seconds while the game runs slowed. Paused or on the end screen, time stays at 0.
                Time.timeScale = gm.isEndScreen || gm.isPaused ? 0f : 0.5f;
                gm.timeModifier = 2f;
            } else if (Input.GetKeyUp(MM.timeSlow)) {
                // When the key is released while paused or on the end screen, time has to stay at
                // 0 instead of returning to 1.
                if(gm.isEndScreen || gm.isPaused) {
                    gm.timeModifier = 1f;
                    Time.timeScale = 0f;
                } else {
                    gm.music.lowPass.enabled = false;
                    gm.timeModifier = 1f;
                    Time.timeScale = 1f;
                }
                isSlowed = false;
            }
            if (isSlowed) {

                // timeslowTimer is unscaled budget. It drains while slowed and refills up to
                // timeslowDuration while not slowed.
                if (timeslowTimer > 0) {
                    timeslowTimer -= Time.deltaTime;
                }
                else {
                    // Running out of budget resets the time scale and timeModifier but leaves the
                    // low-pass filter on until the key is released.
                    gm.timeModifier = 1f;
                    if (gm.isEndScreen || gm.isPaused) {
                        Time.timeScale = 0;
                    } else {
                        Time.timeScale = 1;
                    }
                    isSlowed = false;
                }
            } else {
                
                if (timeslowTimer < timeslowDuration) {
                    timeslowTimer += Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Places a new checkpoint ghost and an active checkpoint flag.
    /// </summary>
    public void UseCheckpoint()
    {
        aS.PlayOneShot(flagPlace);

        // The first flag only moves the real flag. Each later flag first stores the previous
        // checkpoint's state in a ghost, so that picking flags up can undo them one at a time.
        if(placedFlagCount != 0)
        {
            GameObject ghostFlag = Instantiate(ghostFlagPrefab, flag.transform.position, flag.transform.rotation);
            ghostFlag.GetComponent<GhostFlag>().
            Initialise(gm.gameActions.ToArray(), gm.savedActions.ToArray(), savedSize, flipXSaved, savedShroomTimer, savedInvulnerableTimer, savedFeatherTimer, (Vector2)spawnPoint.transform.position, gm.checkpointTimer, gm.checkpointShotgunTimer, savedHasJump, savedWalls);
            ghostFlags.Add(ghostFlag);
        }
        placedFlagCount += 1;
        // A copy, so that leaving or clearing walls later does not change the checkpoint's walls.
        savedWalls = new List<Wall>(walls);
        flipXSaved = sr.flipX;
        savedSize = transform.localScale;
        savedInvulnerableTimer = invulernableTimer;
        savedFeatherTimer = featherTimer;
        savedShroomTimer = shroomTimer;
        savedHasJump = hasJump;

        flag.SetActive(true);

        gm.checkpointShotgunTimer = gm.shotgunTimer;
        gm.checkpointTimer = gm.timer;
        usedCheckpoint = true;

        // The actions done since the last checkpoint are added to the saved actions. gameActions
        // is not cleared here.
        List<GameObject> savedList = gm.savedActions;
        List<GameObject> actionsList = gm.gameActions;
        for(int i = 0; i < actionsList.Count; i++) {
            savedList.Add(actionsList[i]);
        }
        gm.spawnPoint.position = transform.position;
        flag.transform.position = transform.position;
            // Turns the flag to face the side given by collSign.
            if(collSign > 0)
                flag.transform.eulerAngles = new Vector2(0f, 180f);
            else 
                flag.transform.eulerAngles = new Vector2(0f, 0f);

        //UI Stuff
        if(!gm.orbLineDisabled) {
            gm.GenOrbLines(gm.spawnPoint.position, false, false);
        }

        //Trigger the event
        onFlag?.Invoke();
    }

    /// <summary>
    /// Removes the active checkpoint ghost and handles state changes as a consequence.
    /// </summary>
    public void PickupCheckpoint()
    {
        aS.PlayOneShot(flagPickup);
        // The saved effect timers are cleared, as the level start has none; when earlier flags
        // remain, the newest ghost's values are restored into them below.
        placedFlagCount -= 1;
        savedInvulnerableTimer = 0;
        savedFeatherTimer = 0;
        savedShroomTimer = 0;

        // If earlier flags remain, the newest ghost's snapshot is restored into the live flag, and
        // then that ghost is destroyed.
        if(placedFlagCount >= 1) {
            gm.gameActions.Clear();
            gm.savedActions.Clear();
            Vector2 pos = ghostFlags[ghostFlags.Count - 1].transform.position;
            flag.transform.position = pos;
            flag.transform.eulerAngles = ghostFlags[ghostFlags.Count - 1].transform.eulerAngles;

            GhostFlag ghostFlag = ghostFlags[ghostFlags.Count - 1].GetComponent<GhostFlag>();

            spawnPoint.position = ghostFlag.savedSpawnPoint;
            savedShroomTimer = ghostFlag.savedShroomTimer;
            savedFeatherTimer = ghostFlag.savedFeatherTimer;
            savedInvulnerableTimer = ghostFlag.savedInvulnerableTimer;
            savedSize = ghostFlag.savedSize;
            savedHasJump = ghostFlag.savedJump;
            gm.checkpointTimer = ghostFlag.savedTime;
            gm.checkpointShotgunTimer = ghostFlag.savedShotgunTime;
            savedWalls = ghostFlag.savedWalls;

            for(int i = 0; i < ghostFlag.gameActions.Length; i++) {
                gm.gameActions.Add(ghostFlag.gameActions[i]);
            }
            for(int i = 0; i < ghostFlag.savedActions.Length; i++) {
                gm.savedActions.Add(ghostFlag.savedActions[i]);
            }
            Destroy(ghostFlag.gameObject);
            // Remove with the element removes its first match, which is the last element here
            // because each ghost is added only once.
            ghostFlags.Remove(ghostFlags[ghostFlags.Count - 1]);
        }
        else {
            flag.SetActive(false);
            gm.spawnPoint.position = gm.startingSpawnPos;
            savedSize = Vector2.one;
            savedHasJump = true;
            // These are aliases, not copies. Clearing gameActions and then refilling it from
            // savedActions puts every action made since the level start back into the current
            // actions.
            List<GameObject> savedList = gm.savedActions;
            List<GameObject> actionsList = gm.gameActions;
            gm.gameActions.Clear();
            for(int i = 0; i < savedList.Count; i++) {
                actionsList.Add(savedList[i]);
            }
            savedWalls.Clear();
            gm.savedActions.Clear();
        }
        usedCheckpoint = false;

        if(!gm.orbLineDisabled) {
            gm.GenOrbLines(gm.spawnPoint.position, false, false);
        }
    }

    /// <summary>
    /// Triggers jump animation, deactivates hasJump, negates player movement and applies a jump force.
    /// </summary>
    public void Jump()
    {
        aS.PlayOneShot(jump);
        anim.SetTrigger("Jump");
        sr.color = noJumpColour;
        bgSr.color = bgNoJumpColor;
        hasJump = false;
        // Velocity is zeroed before the force is added, so every jump has the same height whatever
        // the fall speed.
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        // gravSign points the jump away from the current gravity direction.
        rb.AddForce(Vector2.up * jumpHeight * gravSign);
    }

    /// <summary>
    /// Resets player jump status and alters sprite colours to the relevant jump colour.
    /// </summary>
    public void GainJump()
    {
        sr.color = jumpColour;
        bgSr.color = jumpColour;
        hasJump = true;
    }

    /// <summary>
    /// Getting killed by a wall instantiates a tombstone rather than adding an orb to death count.
    /// </summary>
    /// <param name="pos">Death position.</param>
    /// <param name="parent">Parent for the death (A wall).</param> 
    public void WallDeath(Vector2 pos, Transform parent)
    {
        // Invulnerability stops both tombstones and deaths, so touching a hazard then has no
        // effect.
        if(!isInvulnerable) {
            tombCount += 1;
            GameObject dead = deathManager.SpawnDeath(pos, parent);
            dead.GetComponent<SpriteRenderer>().flipX = sr.flipX;
            dead.transform.eulerAngles = parent.transform.eulerAngles;
        }
    }

    /// <summary>
    /// Executes death event in GM when called.
    /// </summary>
    public void Die()
    {
        if(!isInvulnerable) {
            aS.PlayOneShot(die);
            gm.LevelReset();
        }
    }

    /// <summary>
    /// Plays the restart sound and resets the level.
    /// </summary>
    public void RestartButton()
    {
        aS.PlayOneShot(restart);
        gm.LevelReset();
    }

    /// <summary>
    /// OnMove has an empty body.
    /// </summary>
    public void OnMove()
    {
    }

    /// <summary>
    /// Trigger the player state change from killable to invulnerable.
    /// </summary>
    /// <param name="duration">The duration of invulnerability state.</param>
    public void StartInvulernability(float duration)
    {
        invulernableTimer = duration;
        isInvulnerable = true;
    }

    /// <summary>
    /// Trigger the player state change from falling fast to falling slow.
    /// </summary>
    /// <param name="duration">The duration of moon gravity state.</param>
    public void StartFeather(float duration)
    {
        // 1.5 is half of the normal 3, which is the scale StopFeather and OnReset restore.
        rb.gravityScale = 1.5f;
        featherTimer = duration;
        isFeather = true;
    }

    /// <summary>
    /// Restores the player's normal gravity scale when called.
    /// </summary>
    public void StopFeather()
    {
        rb.gravityScale = 3f;
        isFeather = false;
    }

    /// <summary>
    /// Trigger the player state change from falling normally to bouncing.
    /// </summary>
    /// <param name="duration">The duration of bounce state.</param>
    public void StartShroom(float duration)
    {
        rb.sharedMaterial = bounceMaterial;
        coll.sharedMaterial = bounceMaterial;
        shroomTimer = duration;
        isShroom = true;
    }

    /// <summary>
    /// Stops the player from bouncing off ceilings and walls when called.
    /// </summary>
    public void StopShroom()
    {
        rb.sharedMaterial = playerMaterial;
        coll.sharedMaterial = playerMaterial;
        isShroom = false;
    }

    /// <summary>
    /// Runs logic checks to determine player's grabbing status. If grabbing animation should be stopped or trigger grab animation.
    /// </summary>
    /// <param name="leaving">If the player is "letting go" of the wall</param>
    public void OnWall(bool leaving)
    {
        if(leaving) {
            if(walls.Count == 0) {
                anim.SetTrigger("LetGo");
                grabAlternation = !grabAlternation;
            }
            return;
        }
        bool wantsGrab = false;
        // Reads the most recently added contact direction, so wallDirs must be appended at the
        // same time as walls and must not be empty here. A y of -1 means landing on top, which
        // skips the grab animation.
        if(wallDirs[wallDirs.Count - 1].y == -1) {
            wantsGrab = true;
        }

        if(!wantsGrab) {
            if(grabAlternation)
                anim.SetTrigger("Grab");
            else
                anim.SetTrigger("GrabB");
        }
    }
    
    /// <summary>
    /// Ges a spawn for a grabbing particle.
    /// </summary>
    /// <param name="dir">The direction the player position is relative to the wall.</param>
    /// <param name="col">The entering wall's colour</param>
    /// <param name="pos">The particle spawn position</param>
    public void WallParticle(Vector2 dir, Color col, Vector2 pos)
    {
        // Flipping by gravity keeps particle orientation right when gravity is inverted.
        dir *= gravSign;
        // Only side contacts, where x is at least as large as y, spawn a particle. Because of this
        // check, the y branch below is reached only for a diagonal.
        if(Mathf.Abs(dir.x) >= Mathf.Abs(dir.y) && !particlesDisabled) {
            GameObject particle = Instantiate(wallParticle, pos, Quaternion.identity);
            if(dir.x > 0) {
                particle.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            } else if (dir.x < 0) {
                particle.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            } else if(dir.y > 0) {
                particle.transform.eulerAngles = new Vector3(0f, 0f, 100f);
            }
            Destroy(particle, 1f);
        }
    }

    /// <summary>
    /// Stops the player from being invulnerable when called, runs a check to see if the player should be dead if not stopped by a wall.
    /// </summary>
    public void StopInvulnerability()
    {
        timerText.enabled = false;
        isInvulnerable = false;
        // The player may still be touching walls when the effect ends. A top contact or a hazard
        // wall kills them then, which can call Die more than once.
        if(walls.Count > 0) {
            for(int i = 0; i < walls.Count; i++) {
                if(wallDirs[i].y == -1) {
                    WallDeath(transform.position, walls[i].transform);
                    Die();
                } else {
                    if(walls[i].GetComponent<HazardWall>()) {
                        Die();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the player's state to the last checkpoint when the level resets.
    /// </summary>
    public void OnReset() {
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        GainJump();
        timerText.enabled = false;

        // Effects restore by comparing the saved timer with zero. A feather or shroom saved as
        // running keeps its current gravity or material unchanged.
        if(savedInvulnerableTimer == 0)
            isInvulnerable = false;
        else
            StartInvulernability(savedInvulnerableTimer);

        if(savedFeatherTimer == 0)
            rb.gravityScale = 3.0f;

        if(savedShroomTimer == 0) {
            rb.sharedMaterial = playerMaterial;
            coll.sharedMaterial = playerMaterial;
            isShroom = false;
        }
        
        hasJump = savedHasJump;
        transform.localScale = savedSize;
        transform.position = spawnPoint.position;
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        startInput = false;

        walls.Clear();
        // Marks the walls that were touching at the checkpoint as touching again, because no new
        // collision-enter event fires after teleporting into them.
        for(int i = 0; i < savedWalls.Count; i++) {
            savedWalls[i].isTouchingWall = true;
        }
        
        // Facing is restored only when a checkpoint exists. Otherwise the current flip is kept.
        if(placedFlagCount > 0)
        {
            sr.flipX = flipXSaved;
            bgSr.flipX = flipXSaved;
        }
    }
}
