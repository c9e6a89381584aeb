/*
 * A wall that kills the player when touched.
 */
using UnityEngine;

public class HazardWall : Wall
{
    public override void TouchWall()
    {
        base.TouchWall();
        player.Die();
    }
}
