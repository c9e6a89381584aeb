/*
 * Asset type holding a single sprite, read as a stage's map icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "mapSkin")]
public class MapSkin : ScriptableObject
{
    public Sprite icon;
}
