/*
 * Shows a radial fill indicator for one potion effect on the player, which drains as the player's
 * matching timer runs down and hides itself when empty. Show sets that timer and activates the
 * object, Update reads the timer each frame, and OnReset, subscribed in Start, hides the indicator
 * when no saved time remains. Show must run first, since player is only assigned there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotionSlider : MonoBehaviour
{
    public Slider slider;
    public Image image;
    Player player;
    public potionType type;
    void Start()
    {
        GM.Instance.onReset += new System.Action(OnReset);
    }

    // Update is called once per frame
    void Update()
    {
        switch (type)
        {
            case potionType.star:
                // Dividing by 5 maps a five-second timer onto fill 0 to 1, so 2.5 seconds left
                // gives 0.5.
                image.fillAmount = player.invulernableTimer / 5;
                break;
            case potionType.feather:
                image.fillAmount = player.featherTimer / 5;
                break;
            case potionType.mushroom:
                image.fillAmount = player.shroomTimer / 5;
                break;
            default:
                break;
        }
        if (image.fillAmount <= 0)
        {
            Hide();
        }
        // Tilts the indicator one degree per unit of the player's horizontal velocity.
        transform.eulerAngles = new Vector3(0, 0, player.rb.velocity.x);
        
    }

    public void Show(float duration)
    {
        if(!player)
        {
            player = Player.Instance;
        }
        gameObject.SetActive(true);
        switch (type)
        {
            case potionType.star:
                player.invulernableTimer = duration;
                break;
            case potionType.feather:
                player.featherTimer = duration;
                break;
            case potionType.mushroom:
                player.shroomTimer = duration;
                break;
            default:
                break;
        }
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnReset()
    {
        switch (type)
        {
            case potionType.star:
                // The indicator stays visible only if saved time remains for this effect.
                if (player.savedInvulnerableTimer <= 0f)
                {
                    Hide();
                }
                break;
            case potionType.feather:
                if (player.savedFeatherTimer <= 0f)
                {
                    Hide();
                }
                break;
            case potionType.mushroom:
                if (player.savedShroomTimer <= 0f)
                {
                    Hide();
                }
                break;
            default:
                break;
        }

    }
}
