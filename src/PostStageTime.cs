/*
 * Fills a post-stage summary row for one level with its name, the run's shotgun time, both stored
 * highscores and a signed gap. The run's time is read from MasterManager's shotgunTimes at the
 * level's stage position.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PostStageTime : MonoBehaviour
{
    public LevelData level;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI shotgunHighscoreText;
    public TextMeshProUGUI goldenHighscoreText;
    public TextMeshProUGUI differenceText;
    public Color negativeColor;
    public Color positiveColor;
    public void Initialise(LevelData l) {
        level = l;
        nameText.text = l.levelName;
        float currentTime = MasterManager.Instance.shotgunTimes[l.posInStage];
        timeText.text = currentTime.ToString();
        shotgunHighscoreText.text = level.shotgunHighscore.ToString();
        goldenHighscoreText.text = level.highscore.ToString();

        // diff is highscore minus this run, so highscore 10 and run 12 give -2, shown as "+" and
        // the negative colour; a tie also shows "+".
        float diff = level.shotgunHighscore - currentTime;
        if(diff <= 0) {
            differenceText.color = negativeColor;
            differenceText.text = "+" + GM.FormatTime(Mathf.Abs(diff));
        } else {
            differenceText.color = positiveColor;
            differenceText.text = "-" + GM.FormatTime(Mathf.Abs(diff));
        }
        

    }
}
