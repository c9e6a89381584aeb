using TMPro;
using UnityEngine;

// The Element.previewObject prefab of each element id (and the text decoration) that LEM instantiates,
// kept under StandIn.PrefabHolder. EditorScene.Build points each PreviewItem at its Element.
public static class EditorPrefabs
{
    public const int WallLayer = 8;
    static readonly string[] Names = { "Spawn", "EdgeWall", "Wall", "HazardWall", "GhostWall", "MoveableWall", "Orb", "Small", "Large", "Gravity", "Feather", "Invincible", "Star" };
    static GameObject edgeNode;

    public static GameObject Make(int id)
    {
        GameObject go = Prefab(Names[id], false);
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Assets.Blank(Names[id]);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.autoTiling = true;
        PreviewItem item = go.AddComponent<PreviewItem>();
        item.sr = sr;
        item.edgeNode = EdgeNode();
        // Walls (1-5) are drawn by dragging, tiled and on the wall layer; they may not line up on another element's edge.
        item.isScalable = id >= 1 && id <= 5;
        item.canCover = !item.isScalable;
        if (item.isScalable)
        {
            sr.drawMode = SpriteDrawMode.Tiled;
            sr.size = new Vector2(1.5f, 1.5f);
            go.layer = WallLayer;
        }
        item.isPlayerSpawn = id == 0;
        item.canDelete = id != 0;
        return go;
    }

    public static GameObject MakeText()
    {
        GameObject go = Prefab("Text", true);
        // Rect units are a tenth of a world unit, as LEM's text resizing reads them.
        go.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        RectTransform rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(30, 10);
        go.AddComponent<TextMeshProUGUI>().fontSize = 36;
        PreviewTextItem item = go.AddComponent<PreviewTextItem>();
        item.isDecoration = true;
        item.edgeNode = EdgeNode();
        return go;
    }

    static GameObject EdgeNode()
    {
        if (edgeNode) return edgeNode;
        edgeNode = Prefab("Node", false);
        EdgeNode node = edgeNode.AddComponent<EdgeNode>();
        node.sr = edgeNode.AddComponent<SpriteRenderer>();
        node.defSprite = node.sr.sprite = Assets.Blank("node");
        node.goldSprite = Assets.Blank("node gold");
        return edgeNode;
    }

    static GameObject Prefab(string name, bool rect)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(StandIn.PrefabHolder.transform, false);
        return go;
    }
}
