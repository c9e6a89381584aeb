/*
 * Moves a sprite layer by a fraction of the camera's position to give depth, and shifts its anchor
 * by one sprite width or height once the camera's lagged offset passes it, so the layer can
 * repeat.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Transform cam;
    public float paralaxEffect;
    float length;
    float lengthY;

    float startposX, startposY;


    void Start()
    {
        startposX = transform.position.x;
        startposY = transform.position.y;

        length = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        lengthY = GetComponent<SpriteRenderer>().sprite.bounds.size.y;
    }

    void Update()
    {
        float camX = cam.position.x;
        float camY = cam.position.y;

        // For example, paralaxEffect 0.25 and camX 40 give dx 30 and distX 10, so the layer sits
        // 10 units right of its anchor at a fixed z of 10.
        float dx = camX * (1 - paralaxEffect);
        float dy = camY * (1 - paralaxEffect);
        float distX = camX * paralaxEffect;
        float distY = camY * paralaxEffect;

        transform.position = new Vector3(startposX + distX, startposY + distY, 10);

        if (dx > startposX + length)
            startposX += length;
        else if (dx < startposX - length)
            startposX -= length;

        if (dy > startposY + lengthY)
            startposY += lengthY;
        else if (dy < startposY - lengthY)
            startposY -= lengthY;
    }
}
