/*
 * Reuses a fixed pool of tombstone objects in turn for player deaths. Start configures each one
 * with the particle setting and either the equipped skin's death animation or the default.
 */
using UnityEngine;

public class DeathManager : MonoBehaviour
{
    public GameObject[] tombstones;
    public int index = 0;
    public GM gm;
    public Player player;


    void Start()
    {
        gm = GM.Instance;
        for (int i = 0; i < tombstones.Length; i++)
        {
            tombstones[i].GetComponent<PlayerDeath>().particles = !gm.particlesDisabled;

            if (player.equippedSkin.deathAnim)
            {
                tombstones[i].GetComponent<Animator>().runtimeAnimatorController = player.equippedSkin.deathAnim;
            }
            else
            {
                tombstones[i].GetComponent<Animator>().runtimeAnimatorController = player.defaultDeath;
            }
        }
    }


    public GameObject SpawnDeath(Vector2 position, Transform parent)
    {
        // Turning the object off before moving it and on again re-runs its enable logic at the new
        // spot.
        tombstones[index].SetActive(false);
        tombstones[index].transform.position = position;
        tombstones[index].transform.SetParent(parent);
        tombstones[index].SetActive(true);
        GameObject tombstoneObj = tombstones[index];
        // The index wraps after the last tombstone: with three, a spawn at index 2 resets it to 0,
        // so the fourth death reuses the first.
        if (index < tombstones.Length - 1)
        {
            index++;


            return tombstoneObj;
        }
        else
        {
            index = 0;


            return tombstoneObj;
        }
    }
}
