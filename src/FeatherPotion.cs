using UnityEngine;

//This class is for the Feather Potions and their pickup
public class FeatherPotion : PotionPickup
{
    //Activate feather on pickup
    public override void OnPickup()
    {
        base.OnPickup();
        // Drinking grants 5 seconds of feather.
        Player.Instance.StartFeather(5f);
    }

    //Save when restarting not dying
    public override void OnSaveReset()
    {
        base.OnSaveReset();
        // Restores the remaining saved feather time, not a fresh 5 seconds.
        GM.Instance.DrinkPotion(type, Player.Instance.savedFeatherTimer);
        Player.Instance.isFeather = true;
    }

    
}
