/*
 * Serializable record of the player's unlocked player-skin and map-skin ids, stored as given.
 */
using UnityEngine;
[System.Serializable]
public class AccountData
{
    public int[] unlockedPlayerSkins;
    public int[] unlockedMapSkins;

    public AccountData(int[] playerSkinIds, int[] mapSkinIds)
    {
        unlockedPlayerSkins = playerSkinIds;
        unlockedMapSkins = mapSkinIds;
    }
}
