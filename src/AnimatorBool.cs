using UnityEngine;

public class AnimatorBool : MonoBehaviour {
    public string key;
    public bool value;

    public Animator anim;

    void Awake() {
        // Overwrites any Inspector-assigned Animator; one must exist on this GameObject.
        anim = GetComponent<Animator>();
    }

    public void Invoke() {
        anim.SetBool(key, value);
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
