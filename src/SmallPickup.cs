/*
 * On pickup, runs the base pickup and grants a jump, then halves the player's width and height.
 */
using UnityEngine;

public class SmallPickup : Pickup
{
    public override void OnPickup()
    {
        base.OnPickup();
        Player.Instance.GainJump();

        Vector2 scale = Player.Instance.transform.localScale;
        Player.Instance.transform.localScale = new Vector3(scale.x * 0.5f, scale.y * 0.5f, 1);
    }

}
