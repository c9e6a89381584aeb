/*
 * Drives the three-option play menu, where index 0 is campaign, 1 is foreign and 2 is create in
 * the animators, selectedImages and backdropFades arrays. PlayScreenButton hovers call OnHover
 * with an int cast to screen. OnHover clears all three IsSelected flags, selects one, swaps the
 * backdrop and records desiredScreen and previousAnim. OnEnable reapplies the selection for
 * desiredScreen, Start resets it to campaign, and OnPress opens the chosen screen through MMM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayScreen : MonoBehaviour
{
    public screen desiredScreen;

    public Sprite[] selectedImages;
    public Image backdrop;

    public Animator[] animators;

    [Header("TEST")]
    public Animator[] backdropFades;
    public Animator previousAnim;
    private void OnEnable()
    {

        animators[0].SetBool("IsSelected", false);
        animators[1].SetBool("IsSelected", false);
        animators[2].SetBool("IsSelected", false);


        // A desiredScreen other than campaign, foreign or create leaves all three options
        // unselected.
        switch (desiredScreen)
        {
            default:
                break;

            case screen.campaign:
                previousAnim = backdropFades[0];
                animators[0].SetBool("IsSelected", true);

                break;

            case screen.foreign:
                previousAnim = backdropFades[1];
                animators[1].SetBool("IsSelected", true);

                break;

            case screen.create:
                previousAnim = backdropFades[2];
                animators[2].SetBool("IsSelected", true);

                break;
                
        }        
    }
    void Start()
    {
        desiredScreen = screen.campaign;
        previousAnim = backdropFades[0];
        animators[1].SetBool("IsSelected", false);
        animators[2].SetBool("IsSelected", false);
        animators[0].SetBool("IsSelected", true);
    }


    void Update()
    {

    }

    public void OnHover(int type)
    {
        // The int must be the numeric value of a screen entry; other values deselect all three
        // options but are still stored in desiredScreen.
        screen s = (screen)type;

        animators[0].SetBool("IsSelected", false);
        animators[1].SetBool("IsSelected", false);
        animators[2].SetBool("IsSelected", false);

        if (s == screen.campaign)
        {
            backdrop.sprite = selectedImages[0];
            animators[0].SetBool("IsSelected", true);

            previousAnim = backdropFades[0];

        }
        else if (s == screen.create)
        {
            backdrop.sprite = selectedImages[2];
            animators[2].SetBool("IsSelected", true);

            previousAnim = backdropFades[2];

        }
        else if (s == screen.foreign)
        {
            backdrop.sprite = selectedImages[1];
            animators[1].SetBool("IsSelected", true);

            previousAnim = backdropFades[1];

        }

        desiredScreen = s;
    }

    public void OnPress(int type)
    {
        screen s = (screen)type;
        MMM.Instance.OpenScreen(s);
    }


    /// <summary>
    /// Waits half a second before triggering FadeIn on the given animator; it has to be started
    /// with StartCoroutine to run.
    /// </summary>
    public IEnumerator BackgroundFade(Animator a)
    {
        yield return new WaitForSeconds(0.5f);
        a.SetTrigger("FadeIn");
    }
}
