/*
 * Holds one player skin as a Unity asset: its animator overrides, icon, display name, numeric id
 * and unlock details.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newSkin")]
public class Skin : ScriptableObject
{
    public AnimatorOverrideController anim;
    public AnimatorOverrideController deathAnim;
    public Sprite icon;
    public string skinName;
    public int id;
    public string stageToBeatId;
    public string unlockDescription;
}
