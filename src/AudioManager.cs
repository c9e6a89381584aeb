/*
 * Plays one-shot sound effects through a single shared AudioSource, reached through the static
 * Instance that the latest Awake sets.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource soundEffectSource;
    public static AudioManager Instance;


    public void Awake()
    {
        Instance = this;
    }

    public void PlaySound(AudioClip clip, bool randomizePitch)
    {
        if (randomizePitch)
        {
            // A random pitch from 0.8 to 1.2 varies repeated sounds.
            soundEffectSource.pitch = Random.Range(0.8f, 1.2f);
        }
        else
        {
            soundEffectSource.pitch = 1;
        }
        soundEffectSource.PlayOneShot(clip);
    }
}
