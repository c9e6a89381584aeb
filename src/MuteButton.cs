using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mutes all audio through AudioListener.pause, stored as PlayerPrefs "muted" (0 unmuted, 1 muted).
/// </summary>
public class MuteButton : MonoBehaviour
{
    public Sprite unmuteIcon, muteIcon;
    public Image image;

    public bool muted;
    // Start is called before the first frame update
    void Awake()
    {
        // A missing key reads as 0, so a new player starts unmuted.
        if (PlayerPrefs.GetInt("muted") == 0)
            Unmute();
        else
            Mute();

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Mute()
    {
        AudioListener.pause = true;
        muted = true;
        image.sprite = muteIcon;
    }


    public void Unmute()
    {
        AudioListener.pause = false;
        muted = false;
        image.sprite = unmuteIcon;
    }

    public void OnPress()
    {
        if (muted)
        {
            //unmute and save pref.
            Unmute();
            PlayerPrefs.SetInt("muted", 0);

        }
        else
        {
            Mute();
            PlayerPrefs.SetInt("muted", 1);

        }
    }
}
