using UnityEngine;

/// <summary>
/// Plays the music, kept across scene loads. lowPass muffles it while paused or slowed.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance;

    public AudioSource source;
    public AudioLowPassFilter lowPass;

    private void Awake()
    {
        // Only the first instance stays; a later scene's copy destroys itself.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A clip that is already playing keeps playing from where it is.
    /// </summary>
    public void ChangeSong(AudioClip clip)
    {
        if (source.clip == clip && source.isPlaying)
            return;
        source.clip = clip;
        source.Play();
    }
}
