/*
 * A wall that vanishes once the player leaves it: its collider is switched off, and its sprite and
 * each child sprite turn fully transparent. On a reset it reappears unless GM's savedActions holds
 * it, and each time it is left it adds itself to GM's gameActions.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class GhostWall : Wall
{
    public Color deActiveColour; 
    public Color activeColour;

    public BoxCollider2D boxColl;

    public bool wallReset;

    public bool isPoofedSave;

    public override void TouchWall()
    {
        base.TouchWall();
        
    }

    public override void LeaveWall()
    {
        base.LeaveWall();
        // wallReset is set when a reset happens while the player is on the wall. The first leave
        // after that only clears the flag instead of vanishing.
        if (!wallReset)
        {
            Debug.Log("Poof");
            Poof();
        } else
        {
            wallReset = false;
        }
        GM.Instance.gameActions.Add(gameObject);
    }

    public void Poof()
    {
        boxColl.enabled = false;
        sr.color = Color.clear;
        for (int i = 0; i < transform.childCount; i++)
        {
            // Every child is expected to carry a SpriteRenderer.
            transform.GetChild(i).GetComponent<SpriteRenderer>().color = Color.clear;
        }
    }

    public override void OnReset()
    {
        base.OnReset();
        if (!GM.Instance.savedActions.Contains(gameObject))
        {
            if (isTouchingWall)
            {
                wallReset = true;
            }
            Debug.Log("WALL RESET");
            boxColl.enabled = true;
            sr.color = activeColour;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().color = Color.white;
            }
        }
    }
}
