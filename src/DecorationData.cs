/*
 * Serializable record of a decoration's id, position, size and text, as given to its constructor.
 */
using UnityEngine;

[System.Serializable]
public class DecorationData
{
    public int decorationId;
    public Vector2 pos;
    public Vector2 size;
    public string text;

    public DecorationData(int id, Vector2 p, Vector2 s, string t)
    {
        decorationId = id;
        pos = p;
        size = s;
        text = t;
    }
}
