/*
 * When GM has parallax disabled, unparents every layer and turns off its Parallax script, so the
 * layers neither follow their parent nor shift with the camera.
 */
using UnityEngine;

public class ParralaxManager : MonoBehaviour
{
    public Parallax[] layers;

    public void Start()
    {
        if(GM.Instance.parallaxDisabled)
        {
            for(int i = 0; i < layers.Length; i ++)
            {
                layers[i].transform.SetParent(null);
                layers[i].enabled = false;
            }
        }

    }

}
