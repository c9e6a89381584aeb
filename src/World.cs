using UnityEngine;

/// <summary>
/// A level's world: its song and one background sprite per parallax layer.
/// </summary>
[CreateAssetMenu(fileName = "newWorld")]
public class World : ScriptableObject
{
    public AudioClip music;
    public Sprite[] background;
}
