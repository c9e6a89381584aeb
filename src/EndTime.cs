/*
 * Animates an end-of-level time counter from zero up to the final time over a random 2 to 3.2
 * seconds of real time. Initialise sets the curve and starts a ticking sound. Update then adds
 * a(t-m)^2 per unit time to the counter. It also speeds up the particles and adds the same amounts
 * to the level summary's progress. After the counter hits the target, EndLerp reports the result.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndTime : MonoBehaviour
{
    public float currentTimer;
    public float targetTime;

    public TextMeshProUGUI text;

    public bool updating;

    public float realTimeElapsed;

    public float prevHighscoreClassic;
    public float prevHighscoreShotgun;

    private float c;
    private float a;
    private float m;
    private float p;

    public ParticleSystem passiveParticles;

    public GameObject particleExplosion;

    public AudioSource aS;

    public AudioClip tickClip;

    public AudioClip winClip;

    public AudioClip loseClip;

    public LevelSummary ls;

    void OnEnable()
    {
        
    }


    float frameTime;
    // Update is called once per frame
    void Update()
    {
        if (updating) {
            if (currentTimer < targetTime) {
                // Unscaled time keeps the count running even when the game's timeScale is 0.
                frameTime = Time.unscaledDeltaTime;
                realTimeElapsed += frameTime;
                passiveParticles.startSpeed *= 1.007f;
                float t = realTimeElapsed;
                float adding = a * (Mathf.Pow(t - m, 2)) * frameTime;
                currentTimer += adding;
                
                
                if (ls)
                {
                    ls.progressValue += adding;
                }
                
                // Discrete steps can overshoot, so the value is clamped to the target.
                if (currentTimer > targetTime) {
                    currentTimer = targetTime;
                }
                text.text = "<mspace=16>"+GM.FormatTime(currentTimer) +"</mspace>";
            } else {
                text.text = "<mspace=16>" + GM.FormatTime(currentTimer) + "</mspace>";
                EndLerp();
                updating = false;
            }
        }
    }

    /// <summary>
    /// Plays a tick, raises the pitch by 0.7%, waits in real time and then repeats with a 7% longer
    /// gap while updating is true. The ticks therefore slow down and rise in pitch.
    /// </summary>
    public IEnumerator TickSound(float duration)
    {
        aS.PlayOneShot(tickClip);
        aS.pitch *= 1.007f;
        yield return new WaitForSecondsRealtime(duration);
        if (updating)
        {
            StartCoroutine(TickSound(duration * 1.07f));
        }
    }
    public void EndLerp() {
        
        GM.Instance.summaryFinish = true;
       

        Debug.Log(realTimeElapsed);

        // A lower time beats the previous highscore, and each mode compares against its own
        // record.
        if (GM.Instance.isShotgun)
        {
            if (targetTime < prevHighscoreShotgun)
            {
                GM.Instance.levelSummary.NewHighscore(targetTime);
            }
        } else
        {
            if (targetTime < prevHighscoreClassic)
            {
                GM.Instance.levelSummary.NewHighscore(targetTime);
            }
        }

        GM.Instance.levelSummary.LerpComplete(targetTime);

        GM.Instance.speedrunFinishSummary.OnFinishLerp();
    }

    public void Initialise(float highscore, float tTime, float shotgunHighscore) {
        ls = GM.Instance.levelSummary;
        GM.Instance.summaryFinish = false;
        GM.Instance.speedupEndTime = this;
        aS.pitch = 0.8f;
        StartCoroutine(TickSound(0.1f));
        prevHighscoreClassic = highscore;
        prevHighscoreShotgun = shotgunHighscore;
        targetTime = tTime;
        currentTimer = 0;
        realTimeElapsed = 0;
        updating = true;

        // Solving so that the integral of a(t-m)^2 from 0 to p equals c makes the counter land on
        // the target at t = p. For c = 60, p = 2 and m = 3, the denominator is 8 - 36 + 54 = 26,
        // so a is about 6.92. The rate then falls from about 62 per second to 6.9 per second. The
        // denominator p(p^2 - 9p + 27) is always positive for p > 0.
        c = targetTime;
        p = UnityEngine.Random.Range(2f, 3.2f);

        if (ls)
        {
            ls.displayTimeTotal = p;
        }
       

        m = 3f;
        a = (3f * c) / (Mathf.Pow(p, 3) - m * (Mathf.Pow(p, 2)) * 3f + Mathf.Pow(m, 2) * p * 3f);
    }

}
