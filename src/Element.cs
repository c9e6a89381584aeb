/*
 * Asset describing one placeable element: its preview and spawned prefabs, small and big hitboxes
 * and icons, id, name, paintable flag, wheel icon and preview icon. Instances are created from the
 * Assets menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newElement")]
public class Element : ScriptableObject
{
    public GameObject previewObject;
    public GameObject spawnedObject;
    public Vector2 hitboxSmall;
    public Vector2 hitboxBig;
    public Sprite iconSmall;
    public Sprite iconBig;

    public int id;
    public string elementName;
    public bool paintable;
    public Sprite wheelIcon;
    public Sprite previewIcon;
    
}
