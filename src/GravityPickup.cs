/*
 * A pickup that flips world gravity through GM and gives the player a jump; its save-reset flips
 * gravity again.
 */
using UnityEngine;

public class GravityPickup : Pickup
{
    public override void OnPickup()
    {
        base.OnPickup();
        GM.Instance.FlipGravity();
        Player.Instance.GainJump();
        
    }

    public override void OnSaveReset()
    {
        base.OnSaveReset();
        GM.Instance.FlipGravity();

    }
}
