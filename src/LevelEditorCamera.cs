/*
 * Moves and zooms the level editor view every frame. The scroll wheel zooms the orthographic
 * camera toward the cursor and resizes bTarget to match. Optional edge panning moves the rig while
 * the cursor is near a screen edge. A middle-mouse drag sets a velocity that keeps decaying after
 * release. Start copies edgePan from LEM.Instance and places the rig at the spawn point with z at
 * -10.
 */
using UnityEngine;

public class LevelEditorCamera : MonoBehaviour
{
	public float sensitivity;
	public Transform spawnPoint;
	public Transform bTarget;

	public static LevelEditorCamera Instance;
	public Camera m_camera;

	public enum MoveMode
	{
		cam, obj
	}

	public bool edgePan;
	public MoveMode m_moveMode = MoveMode.obj;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		edgePan = LEM.Instance.edgePan;
		transform.position = new Vector3(spawnPoint.position.x, spawnPoint.position.y, -10);
	}

	private Vector2 prevMousePos = Vector3.zero;
	private Vector3 Speed = Vector3.zero;
	private Vector3 offSet = Vector3.zero;
	private Vector3 startMousePosition = Vector3.zero;
	public float decelerationRate = 0.1f;

	private void Update()
	{
		float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
		if (scrollWheel != 0)
		{
			ZoomOrthoCamera(m_camera.ScreenToWorldPoint(Input.mousePosition), scrollWheel * sensitivity);
			// bTarget becomes twice the ortho size tall and twice that wide; for example, size 5
			// gives 10 high by 20 wide.
			float y = m_camera.orthographicSize * 2;
			bTarget.localScale = new Vector2(y * 2, y);
		}
		if (edgePan)
		{
			// Within 10 pixels of an edge the rig moves 50 units per second; in a corner it moves
			// diagonally.
			if (Input.mousePosition.y >= Screen.height - 10)
			{
				transform.Translate(Vector2.up * Time.deltaTime * 50);
			}
			if (Input.mousePosition.y <= 10)
			{
				transform.Translate(Vector2.down * Time.deltaTime * 50);
			}
			if (Input.mousePosition.x >= Screen.width - 10)
			{
				transform.Translate(Vector2.right * Time.deltaTime * 50);
			}
			if (Input.mousePosition.x <= 10)
			{
				transform.Translate(Vector2.left * Time.deltaTime * 50);
			}
		}
		HandleMouseInput();
	}

	private void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
	{
		// The rig moves toward the cursor by amount divided by the current size. For example, size
		// 10 and amount 1 moves it 10% of the way and shrinks the size to 9. A step that would
		// leave the size outside 1 to 30 is dropped entirely, not clamped.
		float multiplier = (1.0f / m_camera.orthographicSize * amount);
		float newSize = m_camera.orthographicSize - amount;
		if (newSize >= 1 && newSize <= 30)
		{
			transform.position += (zoomTowards - transform.position) * multiplier;
			m_camera.orthographicSize -= amount;
		}
	}

	private void HandleMouseInput()
	{
		if (Input.GetMouseButtonDown(2))
		{
			prevMousePos = Input.mousePosition;
			startMousePosition = Input.mousePosition;
		}
		if (Input.GetMouseButton(2))
		{
			Vector3 mousePos = Input.mousePosition;
			offSet = m_camera.ScreenToWorldPoint(mousePos) - m_camera.ScreenToWorldPoint(prevMousePos);
			prevMousePos = mousePos;
			Speed = offSet / Time.deltaTime;
		}
		else
		{
			// Raising decelerationRate to deltaTime makes the decay independent of frame rate.
			// With 0.1, speed falls to a tenth each second, and it snaps to zero below 1 unit per
			// second.
			Speed *= Mathf.Pow(decelerationRate, Time.deltaTime);
			if (Mathf.Abs(Vector3.Magnitude(Speed)) < 1f)
			{
				Speed = Vector3.zero;
			}
		}
		Move(Speed);
	}

	public void Move(Vector3 speed)
	{
		if (Vector3.Magnitude(Speed) == 0) { return; }
		// In obj mode the rig follows the drag; otherwise the camera transform moves the opposite
		// way.
		if (m_moveMode == MoveMode.obj)
		{
			transform.localPosition += speed * Time.deltaTime;
		}
		else
		{
			m_camera.transform.localPosition -= speed * Time.deltaTime;
		}
	}
}
