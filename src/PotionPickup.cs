/*
 * Collecting applies this potion type through GM for 5 seconds and hides the sprite; a full reset
 * shows it, a save reset keeps it hidden.
 */
using UnityEngine;

public class PotionPickup : Pickup
{
    public potionType type;

    public override void OnPickup() {
        base.OnPickup();
        GM.Instance.DrinkPotion(type, 5f);
        sr.enabled = false;
    }

    public override void OnReset() {
        sr.enabled = true;
        base.OnReset();
    }

    public override void OnSaveReset() {
        base.OnSaveReset();
        sr.enabled = false;
    }
}
