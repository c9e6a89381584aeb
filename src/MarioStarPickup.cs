/*
 * Runs the base pickup, grants a jump, and starts invulnerability with 3.
 */
using UnityEngine;

public class MarioStarPickup : Pickup
{
    public override void OnPickup()
    {
        base.OnPickup();
        Player.Instance.GainJump();
        Player.Instance.StartInvulernability(3);
    }
}
