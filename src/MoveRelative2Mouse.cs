using UnityEngine;

/// <summary>
/// Moves the object by the mouse world position scaled by moveModifier, measured from its starting
/// position.
/// </summary>
public class MoveRelative2Mouse : MonoBehaviour
{
    public Vector3 pz;
    public Vector3 StartPos;

   
    public float moveModifier;
    // Start is called before the first frame update
    void Start()
    {
        StartPos = transform.position;
       
    }

    void Update()
    {
        // world position of mouse
        Vector3 posMouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Screen-to-world gives the camera's z; zeroing it keeps the object on the 2D plane.
        posMouse.z = 0;
        gameObject.transform.position = posMouse;

        // transpose - dx * m, where m = rel move relative to mouse, dx = how far mouse is from centre
        transform.position = new Vector3(StartPos.x + posMouse.x * moveModifier, StartPos.y + posMouse.y * moveModifier, 0);
        

    }
}
