using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The settings screen's script. waitingKey is set while a key binding waits for its key, so the
/// menu's back keys are ignored then.
/// </summary>
public class SettingsScreen : MonoBehaviour
{
    public static SettingsScreen Instance;

    public bool waitingKey;
    public AudioMixer mixer;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sets the mixer's exposed parameter and saves it in PlayerPrefs under the same name.
    /// </summary>
    public void ChangeVolume(string parameter, float volume)
    {
        mixer.SetFloat(parameter, volume);
        PlayerPrefs.SetFloat(parameter, volume);
    }
}
