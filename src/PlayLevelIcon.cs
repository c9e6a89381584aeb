/*
 * Fills one level entry on the stage screen from LevelData and starts the level when pressed.
 * Initialise resets the stars and times, sets the lock icon and shows the stars only for a beaten
 * level. When a highscore exists, it shows the time, adds it to the StageScreen totals and lights
 * each star whose target time the highscore meets. Pressing an unlocked icon stores the stage and
 * level in MasterManager and exits to LevelScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
public class PlayLevelIcon : CreateLevelIcon
{
    public Color invisColour;

    public bool unlocked;
    public void Initialise(LevelData d, stageType type, bool isUnlocked)
    {
        //reset visualisation

        stars[0].sprite = unbeatenStar;
        stars[1].sprite = unbeatenStar;
        stars[2].sprite = unbeatenStar;

        highscoreText.gameObject.SetActive(false);
        shotgunHighscoreText.gameObject.SetActive(false);


        sType = type;
        data = d;
        lName = d.levelName;
        lId = d.levelId;

        levelNameText.text = lName;

        unlocked = isUnlocked;

        //lock icon
        if (unlocked)
            icon.sprite = beatenIcon;
        else
            icon.sprite = unbeatenIcon;

        //stars
        if (data.beaten == 1)
        {
            // Stars are shown only when beaten is exactly 1; any other value hides all of them.
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].enabled = false;
            }
        }

        //highscore
        if (data.highscore > 0)
        {

            highscoreText.gameObject.SetActive(true);
            highscoreText.text = GM.FormatTime(data.highscore);

            // Every initialised icon with a highscore adds its time to the stage screen's
            // classicTime, and a beaten one also raises beatenCount.
            StageScreen.Instance.classicTime += data.highscore;

            if (data.beaten == 1)
                StageScreen.Instance.beatenCount++;
            // A lower time is better and each star is checked on its own: with highscore 40 and
            // star targets 60, 45 and 35, the first two stars light.
            if (data.highscore <= data.star1)
                stars[0].sprite = beatenStar;
            else
                stars[0].sprite = unbeatenStar;

            if (data.highscore <= data.star2)
                stars[1].sprite = beatenStar;
            else
                stars[1].sprite = unbeatenStar;

            if (data.highscore <= data.star3)
                stars[2].sprite = beatenStar;
            else
                stars[2].sprite = unbeatenStar;
        }

        //shotgun
        if (data.shotgunHighscore > 0)
        {

            shotgunHighscoreText.gameObject.SetActive(true);
            shotgunHighscoreText.text = GM.FormatTime(data.shotgunHighscore);
        }
        else
        {
            // A locked level with no shotgun time keeps the text hidden, while an unlocked one
            // shows a placeholder.
            if (isUnlocked)
            {
                shotgunHighscoreText.gameObject.SetActive(true);
                shotgunHighscoreText.text = "--:--:---";
            }
        }





    }

    public override void OnPress()
    {
        // An icon with no data, an empty level id or a locked level does nothing when pressed.
        if (data == null || data.levelId == "" || !unlocked)
            return;


        MasterManager.Instance.isEditing = false;
        LoadLevel();
    }

    /// <summary>
    /// Left empty so a click does nothing here; starting a level goes only through OnPress and its
    /// checks.
    /// </summary>
    public override void OnPointerClick(PointerEventData data)
    {
    }

    public void LoadLevel()
    {
        StageData s = StageScreen.Instance.stage;
        MasterManager.Instance.stageToLoad = s;

        MasterManager.Instance.levelToLoad = data;

        MasterManager.Instance.isEditing = false;
        MasterManager.Instance.isShotgun = false;

        TransManager.Instance.ExitScene("LevelScene");
    }

    /// <summary>
    /// Clearing data makes OnPress return early until Initialise runs again.
    /// </summary>
    public void Reset()
    {
        data = null;
        levelNameText.text = "";
        highscoreText.gameObject.SetActive(false);
        shotgunHighscoreText.gameObject.SetActive(false);
    }

    public new void OnPointerEnter(PointerEventData data)
    {
    }
    public new void OnPointerExit(PointerEventData data)
    {
    }
}
