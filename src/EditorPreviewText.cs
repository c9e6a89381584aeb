/*
 * Floating text preview that follows the mouse in world space and snaps to the LEM grid when
 * gridSnap is on.
 */
using TMPro;
using UnityEngine;

public class EditorPreviewText : MonoBehaviour
{
    public TextMeshProUGUI tmp;

    public static EditorPreviewText Instance;
    public LEM lem;

    private void Awake() {
        Instance = this;
        // Starts hidden; other code reaches it through Instance.
        gameObject.SetActive(false);
    }
    void Start()
    {
        // Overwrites any reference set in the inspector with the LEM singleton.
        lem = LEM.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (lem.gridSnap)
        {
            transform.position = lem.RoundPosToGrid(pos);
        }
        else
        {
            transform.position = pos;
        }
    }

    public void UpdateText(string text) {
        tmp.text = text;
    }
}
