/*
 * A potion pickup that grants five seconds of invulnerability. Its save-reset shows the potion
 * slider with the player's saved time and sets invulnerability directly.
 */
using UnityEngine;

public class InvinciblePotion : PotionPickup
{
    public override void OnPickup()
    {
        base.OnPickup();
        Player.Instance.StartInvulernability(5f);
    }

    public override void OnSaveReset()
    {
        base.OnSaveReset();
        Debug.Log("SR REASRE");
        GM.Instance.DrinkPotion(type, Player.Instance.savedInvulnerableTimer);
        Player.Instance.isInvulnerable = true;
    }

}
