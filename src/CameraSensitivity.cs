/*
 * Binds a slider to the saved CamSensitivity preference that CameraFollow reads, loading it on
 * Awake, saving changes and resetting to a default.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSensitivity : MonoBehaviour
{
    public Slider slider;
    public float defaultSensitivity;

    public void Awake()
    {
        float savedFloat = PlayerPrefs.GetFloat("CamSensitivity");
        if (savedFloat <= 0)
        {
            slider.value = defaultSensitivity;
            return;
        }
        slider.value = savedFloat;
    }

    public void OnValueChange()
    {
        // Non-positive values are not saved, since both readers treat them as unset.
        if(slider.value > 0)
        {
            PlayerPrefs.SetFloat("CamSensitivity", slider.value);
        }
    }

    public void ResetToDefault()
    {
        PlayerPrefs.SetFloat("CamSensitivity", defaultSensitivity);
        slider.value = defaultSensitivity;
    }
}
