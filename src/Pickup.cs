/*
 * Base collectible. The first trigger contact plays a sound, stops the particles and sets the
 * animator's pickedUp flag. It subscribes to GM.onReset: pickups not in GM.savedActions return to
 * the unpicked state, while saved ones call OnSaveReset for subclasses to override. A pickup taken
 * while the player has any flags is added to gm.gameActions.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public bool pickedUp;
    public ParticleSystem particles;
    public AudioSource aS;
    public AudioClip pickupSound;
    public SpriteRenderer sr;
    public Sprite pickedUpSprite, unpickedSprite;
    public Animator anim;
    GM gm;

    public GameObject particleParent;
    void Start()
    {
        gm = GM.Instance;

        GM.Instance.onReset += OnReset;

        if (gm.particlesDisabled)
            particleParent.SetActive(false);


        // Each pickup animates at a random speed between 0.8 and 1.2, so pickups don't move in
        // step.
        float randomSpeed = Random.Range(0.8f, 1.2f);
        GetComponent<Animator>().speed = randomSpeed;
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!pickedUp)
        {

            OnPickup();
        }

    }

    public virtual void OnPickup()
    {
        aS.PlayOneShot(pickupSound);
        pickedUp = true;
        particles.Stop();

        if (Player.Instance.totalFlagCount != 0)
        {
            gm.gameActions.Add(gameObject);
        }

        if (anim)
        {
            anim.SetBool("pickedUp", true);
        }

    }

    public virtual void OnReset()
    {
        if (!gm.savedActions.Contains(gameObject))
        {
            if (anim)
            {
                anim.SetBool("pickedUp", false);
            }

            pickedUp = false;

            if (particles.isStopped)
            {
                particles.Play();
            }
            sr.sprite = unpickedSprite;

        }
        else
        {
            OnSaveReset();
        }
    }

    public virtual void OnSaveReset()
    {

    }


}
