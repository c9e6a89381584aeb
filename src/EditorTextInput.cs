/*
 * Toggles a text-stamp mode: each OnPress flips isOpen, shows or hides the shared preview text,
 * sets the LEM instance's textStamp to match, and mirrors the state into the animator.
 */
using TMPro;
using UnityEngine;

public class EditorTextInput : MonoBehaviour
{
    public Animator anim;
    public LEM lem;
    public bool isOpen = false;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    void Start()
    {
        // lem is only set here, so OnPress needs Start to have run first.
        lem = LEM.Instance;
    }
    

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPress()
    {
        if (isOpen)
        {
            EditorPreviewText.Instance.gameObject.SetActive(false);
            lem.textStamp = false;


            isOpen = false;

            
        }
        else
        {
            EditorPreviewText.Instance.gameObject.SetActive(true);
            lem.textStamp = true;

            


            isOpen = true;

            

        }
        // This runs after either branch, so IsPainting always takes the new isOpen value.
        anim.SetBool("IsPainting", isOpen);
    }

    public void Close()
    {

    }
} 
