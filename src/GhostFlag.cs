/*
 * Holds a snapshot of play state: the action lists, player size and facing, the remaining
 * mushroom, invulnerability and feather timers, a spawn point, both timers, a jump flag and a wall
 * list. Initialise fills every field in one call, and the arrays and wall list are kept as the
 * references passed in, not copied.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostFlag : MonoBehaviour
{
    public GameObject[] gameActions;
    public GameObject[] savedActions;

    public Vector2 savedSize;
    public bool flipXSaved;
    public float savedShroomTimer;
    public float savedInvulnerableTimer;
    public float savedFeatherTimer;
    public Vector2 savedSpawnPoint;

    public float savedTime;
    public float savedShotgunTime;
    public bool savedJump;

    public List<Wall> savedWalls = new List<Wall>();

    /// <summary>
    /// starTimer is stored as savedInvulnerableTimer. checkpointTimer and shotgunCheckpointTimer
    /// become savedTime and savedShotgunTime.
    /// </summary>
    public void Initialise(GameObject[] gActions, GameObject[] sActions, Vector2 size, bool flipX, float shroomTimer, float starTimer, float featherTimer, Vector2 spawnPoint, float checkpointTimer, float shotgunCheckpointTimer, bool jump, List<Wall> walls)
    {
        gameActions = gActions;
        savedActions = sActions;
        savedSize = size;
        flipXSaved = flipX;

        savedShroomTimer = shroomTimer;
        savedInvulnerableTimer = starTimer;
        savedFeatherTimer = featherTimer;
        savedSpawnPoint = spawnPoint;
        savedTime = checkpointTimer;
        savedShotgunTime = shotgunCheckpointTimer;
        savedJump = jump;
        savedWalls = walls;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
