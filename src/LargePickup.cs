/*
 * Runs the base pickup, gives the player a jump, and doubles the player's x and y scale.
 */
using UnityEngine;

public class LargePickup : Pickup
{
    public override void OnPickup()
    {
        base.OnPickup();
        Player.Instance.GainJump();
        Vector2 preScale = Player.Instance.transform.localScale;
        Player.Instance.transform.localScale = new Vector3(preScale.x * 2, preScale.y * 2, 1);
    }
}
