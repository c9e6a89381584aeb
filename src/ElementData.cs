/*
 * Serializable record holding an element's id, position and size.
 */
using UnityEngine;

[System.Serializable]
public class ElementData
{
    public int elementId;

    public Vector2 pos;

    public Vector2 size;

    public ElementData(int id, Vector2 p, Vector2 s)
    {
        elementId = id;
        pos = p;
        size = s;
    }
}
