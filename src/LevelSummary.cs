/*
 * Animates the end-of-level summary. Initialise fills the highscore texts for classic or shotgun
 * mode, counts stars from GM.Instance.timer, and starts lerping. Update then fills the star bars
 * one by one in unscaled time, and the bar after the last beaten star stops at juice. LerpComplete
 * stops the animation, shows the gap to the previous best with colour and sound, and snaps the
 * bars to their final fill. A highscore below zero means none exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelSummary : MonoBehaviour
{
	public SummaryStarIcon[] starIcons;
	public GM gm;
	public GameObject shotgunOverlay;
	public GameObject classicOverlay;
	public TextMeshProUGUI classicHighscoreText;
	public TextMeshProUGUI shotgunHighscoreText;
	public TextMeshProUGUI goldenHighscoreText;
	public TextMeshProUGUI newHighscoreText;
	public EndTime endTime;
	private float previousHighscoreClassic;
	private float previousHighscoreShotgun;
	public GameObject newHighscorePopup;
	public TextMeshProUGUI differenceText;
	public Color positiveColor;
	public Color negativeColor;
	public AudioClip loseClip;
	public AudioClip winClip;
	public AudioSource aS;
	public Image[] starFills;
	public int starIndex = 0;
	public float progressValue;
	public float[] starTargets;
	public float currentTarget;
	public bool lerping = false;
	public float targetTime;
	public float star3;
	public int NoOfStarsBeaten;
	public float cummulativeY;
	public float displayTimeTotal;
	public float juice;
	public float x;
	public float n;
	public TextMeshProUGUI continueText;
	public TextMeshProUGUI exitText;
	private bool finished = false;
	public AudioClip neutralClip;

	private void Start()
	{
	}

	private void Update()
	{
		if (lerping)
		{
			percentageOf3Bars();
			x += Time.unscaledDeltaTime;

			// N beaten stars fill N+1 bars, capped at three, and each bar gets an equal share of
			// displayTimeTotal. For example, a 3 s total with N 1 gives 1.5 s per bar.
			float y = displayTimeTotal / (NoOfStarsBeaten + 1);
			if (NoOfStarsBeaten == 3)
			{
				y = displayTimeTotal / 3;
			}

			//Clamps X so the time cant go above target
			if (x > y)
			{
				x = y;
			}

			switch (NoOfStarsBeaten)
			{
				case 0:
					y = displayTimeTotal / 1;
					if (starIndex == 0)
					{
						// The bar at index N is the partial one, so its fill is scaled by juice.
						starFills[starIndex].fillAmount = x / y * juice;
					}
					else
					{
						starFills[starIndex].fillAmount = x / y;
					}
					break;

				case 1:
					y = displayTimeTotal / 2;
					if (starIndex == 1)
					{
						starFills[starIndex].fillAmount = x / y * juice;
					}
					else
					{
						starFills[starIndex].fillAmount = x / y;
					}
					break;

				case 2:
					y = displayTimeTotal / 3;
					if (starIndex == 2)
					{
						starFills[starIndex].fillAmount = x / y * juice;
					}
					else
					{
						starFills[starIndex].fillAmount = x / y;
					}
					break;

				case 3:
					y = displayTimeTotal / 3;
					starFills[starIndex].fillAmount = x / y;
					break;

				default:
					break;
			}

			// Moves to the next bar once the current one is full, never past index 2. When juice
			// is below 1 the partial bar never reaches 1, so filling stops there.
			if (starFills[starIndex].fillAmount >= 1 && starIndex < 2)
			{
				x = 0;
				starIndex++;
			}
		}
	}

	public float percentageOf3Bars()
	{
		// The result is N plus star3 over the target time, minus (N-1)/3. The target is raised to
		// at least star3, so the ratio is at most 1. For example, N 2, star3 10 and target 15 give
		// 2 + 0.667 - 0.333 = 2.333.
		float targetTimeLcl = targetTime;

		if (targetTimeLcl < starTargets[2])
		{
			targetTimeLcl = starTargets[2];
		}

		float baseX = starTargets[2];
		float baseY = (float)(NoOfStarsBeaten - 1) / 3;

		return NoOfStarsBeaten + ((baseX / targetTimeLcl) - baseY);
	}

	public void Initialise(float prevHighscore, float targetTimeClassic, float prevShotgunHighscore, float targetTimeShotgun)
	{
		exitText.text = MasterManager.Instance.pause.ToString() + " to exit";
		continueText.text = MasterManager.Instance.jump.ToString() + " to skip";
		x = 0;
		starIndex = 0;
		NoOfStarsBeaten = 0;
		for (int i = 0; i < starFills.Length; i++)
		{
			starFills[i].fillAmount = 0;
		}
		differenceText.text = "";
		previousHighscoreClassic = prevHighscore;
		previousHighscoreShotgun = prevShotgunHighscore;
		newHighscorePopup.SetActive(false);
		gm = GM.Instance;
		starTargets[0] = gm.level.star1;
		starTargets[1] = gm.level.star2;
		starTargets[2] = gm.level.star3;
		targetTime = targetTimeClassic;
		star3 = gm.level.star3;

		// Each check overrides the one before, so the count is the strictest threshold met. For
		// example, thresholds 30, 20 and 10 with timer 15 give 2.
		if (gm.timer <= gm.level.star1) { NoOfStarsBeaten = 1; }
		if (gm.timer <= gm.level.star2) { NoOfStarsBeaten = 2; }
		if (gm.timer <= gm.level.star3) { NoOfStarsBeaten = 3; }

		juice = percentageOf3Bars();
		// juice keeps only the part above N, which is 0.333 for N 2, star3 10 and target 15.
		juice = percentageOf3Bars() - NoOfStarsBeaten;
		if (prevHighscore < 0)
		{
			newHighscoreText.gameObject.SetActive(false);
		}
		if (gm.isShotgun)
		{
			shotgunOverlay.SetActive(true);
			classicOverlay.SetActive(false);
			if (prevShotgunHighscore < 0)
			{
				shotgunHighscoreText.text = "--:--:---";
			}
			else
			{
				shotgunHighscoreText.text = GM.FormatTime(prevShotgunHighscore);
			}
			if (prevHighscore < 0)
			{
				goldenHighscoreText.text = "--:--:---";
			}
			else
			{
				goldenHighscoreText.text = GM.FormatTime(prevHighscore);
			}
			// In shotgun mode endTime gets the shotgun target, and the classic best is shown as
			// the golden highscore.
			endTime.Initialise(prevHighscore, targetTimeShotgun, prevShotgunHighscore);
		}
		else
		{
			shotgunOverlay.SetActive(false);
			classicOverlay.SetActive(true);
			if (prevHighscore < 0)
			{
				classicHighscoreText.text = "--:--:---";
			}
			else
			{
				classicHighscoreText.text = GM.FormatTime(prevHighscore);
			}
			endTime.Initialise(prevHighscore, targetTimeClassic, prevShotgunHighscore);
		}
		lerping = true;
	}

	public void LerpComplete(float newTime)
	{
		continueText.text = MasterManager.Instance.jump.ToString() + " to continue";
		lerping = false;
		// difference is the previous best minus the new time, so a positive value means faster.
		// With no previous best it stays 0. For example, a best of 12.5 and a new 11 give 1.5,
		// shown with a minus sign.
		float difference = 0;
		if (gm.isShotgun)
		{
			if (previousHighscoreShotgun < 0)
			{
				difference = 0;
			}
			else
			{
				difference = previousHighscoreShotgun - newTime;
			}
		}
		else
		{
			if (previousHighscoreClassic < 0)
			{
				difference = 0;
			}
			else
			{
				difference = previousHighscoreClassic - newTime;
			}
		}

		if (difference < 0)
		{
			aS.PlayOneShot(loseClip);
			differenceText.color = negativeColor;
			differenceText.text = "+" + GM.FormatTime(Mathf.Abs(difference));
		}
		else if (difference > 0)
		{
			aS.PlayOneShot(winClip);
			differenceText.color = positiveColor;
			differenceText.text = "-" + GM.FormatTime(Mathf.Abs(difference));
		}
		else
		{
			aS.PlayOneShot(neutralClip);
		}
		// Beaten bars are set full and the next bar is set to juice; that last step is skipped
		// when N is 3.
		if (NoOfStarsBeaten != 0)
		{
			for (int i = 0; i < NoOfStarsBeaten; i++)
			{
				Debug.Log("ELDEGOSS");
				starFills[i].fillAmount = 1;
			}
		}
		if (NoOfStarsBeaten != 3)
		{
			starFills[NoOfStarsBeaten].fillAmount = juice;
		}
	}

	public void NewHighscore(float newTime)
	{
		newHighscorePopup.SetActive(true);
		string time = GM.FormatTime(newTime);
	}
}
