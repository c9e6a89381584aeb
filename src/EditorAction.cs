/*
 * Plain record of one finished editor action, holding its type, class, affected object, position,
 * size and optional text, which defaults to an empty string.
 */
using UnityEngine;


//Class for a completed editor action
public class EditorAction
{
    public editClass editClass;

    public editType type;

    public GameObject obj;
    public Vector2 pos;
    public Vector2 size;
    public string text;

    public EditorAction(editType t, GameObject o, Vector2 p, Vector2 s, editClass c, string te = "")
    {
        type = t;
        obj = o;
        pos = p;
        size = s;
        editClass = c;
        text = te;
    }
}
