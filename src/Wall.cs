using UnityEngine;

/// <summary>
/// A wall the player can cling to. Touching a side gives the jump back; landing on its top kills.
/// Wall kinds override VirtStart, TouchWall, LeaveWall and OnReset.
/// </summary>
public class Wall : MonoBehaviour
{
    public SpriteRenderer sr;
    public Player player;
    public bool isTouchingWall;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        player = Player.Instance;
        GM.Instance.onReset += OnReset;
        VirtStart();
    }

    public virtual void VirtStart()
    {
    }

    /// <summary>
    /// The direction from the player to the wall on one axis, times gravSign, is kept in wallDirs
    /// beside the wall in walls; a y of -1 means the player landed on the wall's top.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject != player.gameObject)
            return;

        ContactPoint2D contact = collision.GetContact(0);
        // The contact normal gives the axis; the side comes from the centres.
        Vector2 toWall = transform.position - player.transform.position;
        Vector2 dir = Mathf.Abs(contact.normal.x) > Mathf.Abs(contact.normal.y) ? new Vector2(Mathf.Sign(toWall.x), 0) : new Vector2(0, Mathf.Sign(toWall.y));
        dir *= player.gravSign;

        // After a reset the player's walls are cleared but not the directions; keep them paired.
        if (player.walls.Count == 0)
            player.wallDirs.Clear();
        player.walls.Add(this);
        player.wallDirs.Add(dir);
        isTouchingWall = true;
        player.collSign = dir.x;

        if (dir.y == -1)
        {
            player.WallDeath(contact.point, transform);
            player.Die();
        }
        else
        {
            player.GainJump();
            player.OnWall(false);
            player.WallParticle(dir, sr.color, contact.point);
        }
        TouchWall();
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject != player.gameObject)
            return;

        int i = player.walls.IndexOf(this);
        if (i >= 0)
        {
            player.walls.RemoveAt(i);
            player.wallDirs.RemoveAt(i);
        }
        isTouchingWall = false;
        player.collSign = player.walls.Count > 0 ? player.wallDirs[player.wallDirs.Count - 1].x : 0;
        player.OnWall(true);
        LeaveWall();
    }

    public virtual void TouchWall()
    {
    }

    public virtual void LeaveWall()
    {
    }

    public virtual void OnReset()
    {
    }
}
