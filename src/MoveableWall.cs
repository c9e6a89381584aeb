/*
 * A physics wall that remembers its motion when the player places a flag. VirtStart records the
 * start position, places the basket at the sprite's bottom edge and subscribes to the player's
 * onFlag and onFirstMove. OnFlag saves velocity, angular velocity and position and registers the
 * wall in GM.savedActions. OnReset moves the wall to the saved or starting position and stops it,
 * and OnFirstMove puts the saved position and velocities back for a registered wall.
 */
using UnityEngine;

public class MoveableWall : Wall
{
    Vector2 startingPos;
    public Rigidbody2D rb;
    public GameObject basket;

    public Vector2 savedV; public float savedAngularV; public Vector2 savedP;
    public override void VirtStart()
    {
        base.VirtStart();

        startingPos = transform.position;

        Vector2 size = sr.bounds.size;

        // Half the sprite's height downward in local space: a size.y of 3 puts the basket at y =
        // -1.5, and Abs keeps it below even for a negative size.
        Vector2 newpos = new Vector2(0, Mathf.Abs(sr.size.y) / -2);

        basket.transform.localPosition = newpos;

        player.onFlag += OnFlag;

        player.onFirstMove += OnFirstMove;


    }
    void Update()
    {

    }

    public void OnFlag()
    {
        savedV = rb.velocity;
        savedAngularV = rb.angularVelocity;
        savedP = transform.position;

        GM.Instance.savedActions.Add(gameObject);
    }

    public void OnFirstMove()
    {
        if (GM.Instance.savedActions.Contains(gameObject))
        {
            transform.position = savedP;
            rb.velocity = savedV;
            rb.angularVelocity = savedAngularV;
        }
    }

    public override void OnReset()
    {
        base.OnReset();

        if (GM.Instance.savedActions.Contains(gameObject))
        {
            transform.position = savedP;
        }
        else
        {
            transform.position = startingPos;
        }

        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
    }
}
