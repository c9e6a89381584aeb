/*
 * A pickup that calls GM's objective handler and gives the player a jump; when a reset keeps it as
 * a saved action, it adds one back to GM.pickupCount.
 */
using UnityEngine;

public class ObjectivePickup : Pickup
{
    public GameObject pickupParticle;
    public override void OnPickup()
    {
        base.OnPickup();
        GM.Instance.ObjectivePickup();
        Player.Instance.GainJump();

        pickupParticle.SetActive(false);
        pickupParticle.SetActive(true);

        Debug.Log("PICK UP ANIMTION");

    }

    public override void OnSaveReset()
    {
        base.OnSaveReset();
        GM.Instance.pickupCount++;
    }
}
