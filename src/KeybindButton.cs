/*
 * Rebinds one action's key. Start shows the key name stored in PlayerPrefs, and a pointer release
 * over the button starts a wait. During the wait, Update polls every KeyCode each frame and hands
 * the first one pressed to MasterManager. A flag keeps a just-bound mouse click from restarting
 * the wait on its own release.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class KeybindButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public bool waiting;
    public keyType type;
    public TextMeshProUGUI text;
    public bool recievedKey;

    void Start()
    {
        switch (type)
        {
            case keyType.jump:
                text.text = PlayerPrefs.GetString("jumpKey");
                break;
            case keyType.snap:
                text.text = PlayerPrefs.GetString("snapKey");
                break;
            case keyType.pause:
                text.text = PlayerPrefs.GetString("pauseKey");
                break;
            case keyType.flag:
                text.text = PlayerPrefs.GetString("flagKey");
                break;
            case keyType.timeSlow:
                text.text = PlayerPrefs.GetString("timeSlowKey");
                break;
            case keyType.restart:
                text.text = PlayerPrefs.GetString("restartKey");
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        if (waiting)
        {
            KeyCode pressedKey = DetectPressedKeyOrButton();
            // LeftWindows is the value for nothing pressed, so waiting continues until another key
            // arrives and LeftWindows itself cannot be bound.
            if (pressedKey != KeyCode.LeftWindows)
            {
                OnSubmitKey(pressedKey);
                waiting = false;
            }

        }
    }

    public void OnPress()
    {
        // Only sets the settings screen's waitingKey flag; leaving the button clears it again.
        SettingsScreen.Instance.waitingKey = true;
    }

    public void OnPointerExit(PointerEventData data)
    {

        SettingsScreen.Instance.waitingKey = false;

    }
    public void OnPointerEnter(PointerEventData data)
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!waiting && !recievedKey)
        {
            text.text = "Press Key";
            waiting = true;
        }
        recievedKey = false;
    }

    public void OnSubmitKey(KeyCode newKey)
    {
        // Mouse buttons and JoystickButton0 set recievedKey, so the pointer release that follows
        // this same click is swallowed once instead of starting a new wait.
        if (newKey == KeyCode.Mouse0 || newKey == KeyCode.Mouse1 || newKey == KeyCode.Mouse2 || newKey == KeyCode.Mouse3 || newKey == KeyCode.Mouse4 || newKey == KeyCode.JoystickButton0)
        {
            recievedKey = true;
        } 
        text.text = newKey.ToString();
        MasterManager.Instance.ChangeKeyCode(type, newKey);
    }

    public KeyCode DetectPressedKeyOrButton()
    {
        // Checks every KeyCode value in enum order and returns the first one pressed this frame.
        foreach (KeyCode kcode in System.Enum.GetValues(typeof(KeyCode)))
            if (Input.GetKeyDown(kcode))
                return kcode;
        return KeyCode.LeftWindows;
    }
}
