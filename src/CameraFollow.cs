/*
 * Eases the camera toward the target plus offset on each physics step, and a snap key quadruples
 * the easing speed while it is held. A positive saved preference replaces the default speed.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public float smoothSpeed = 0.125f;
    public float actualSmoothSpeed;
    public Vector3 offset;
    public bool dynamicFollow;
    Rigidbody2D player;
    public KeyCode snap;




    // Start is called before the first frame update
    void Start()
    {
        snap = MasterManager.Instance.snap;
        player = Player.Instance.GetComponent<Rigidbody2D>();
        // GetFloat gives 0 for an unsaved key, so zero or negative values keep the inspector
        // default.
        float savedFloat = PlayerPrefs.GetFloat("CamSensitivity");
        if (savedFloat > 0)
        {
            smoothSpeed = savedFloat;
        }
        actualSmoothSpeed = smoothSpeed;
    }


    void Update()
    {
        if(Input.GetKeyDown(snap))
        {
            actualSmoothSpeed = smoothSpeed * 4f;
        }
        else if (Input.GetKeyUp(snap))
        {
            actualSmoothSpeed = smoothSpeed;
        }
    }

    void FixedUpdate()
    {

        Vector3 desiredPosition = target.position + offset;
        // Moves a fixed fraction of the remaining gap per step: speed 0.125 with a 0.02 s step
        // covers 0.25% of it.
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, actualSmoothSpeed * Time.deltaTime);
        transform.position = smoothedPosition;
    }

    
}
