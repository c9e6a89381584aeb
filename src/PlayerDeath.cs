/*
 * Hides the assigned object at start unless particles is set.
 */
using UnityEngine;

public class PlayerDeath : MonoBehaviour
{
    public GameObject obj;
    public bool particles;

    public void Start() {
        if(!particles) {
            obj.SetActive(false);
        }
    }
}
