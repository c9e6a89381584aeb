/*
 * Shows one built-in campaign stage: its name, skin icon, best time and earned stars, all computed
 * from each level's saved data. CampaignMapsScreen supplies the stage and later sets unlocked from
 * the prerequisites' isCompleted. Pressing and the hover animation act only once the icon is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class CampaignMapIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public StageData stage;
    public Image icon;
    public string mapFolderName;
    public CampaignMapIcon[] prerequisiteMaps;
    public bool isCompleted;
    public bool unlocked = false;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI time;
    public TextMeshProUGUI stars;
    public int starCount;
    public Animator anim;
    public Color unlockedColor;

    public void Initialise()
    {
        stage = CampaignMapsScreen.Instance.GetStage(mapFolderName);
        isCompleted = RefreshIsCompleted();
        titleText.text = stage.stageName;
        icon.sprite = MasterManager.Instance.mapSkins[stage.skinId].icon;

        // A highscore of 0 means no recorded time, which is shown as NA.
        if (stage.highscore > 0)
        {
            time.text = GM.FormatTime(stage.highscore);
        }
        else
        {
            time.text = "NA";
        }

        starCount = GetStars();
        // Each level can give three stars, so a five-level stage shows, for example, 7/15.
        stars.text = starCount.ToString() + "/" + stage.levelIds.Length*3;

    }

    /// <summary>
    /// Counts levels whose saved beaten flag is 1. A stage with no levels counts as completed,
    /// since 0 equals 0.
    /// </summary>
    public bool RefreshIsCompleted()
    {
        int completedLevels = 0;
        int maxLevels = stage.levelIds.Length;
        for(int i =0; i < stage.levelIds.Length; i++)
        {
            LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, stageType.builtIn);
            if(data.beaten == 1)
            {
                completedLevels++;
                continue;
            }
        }
        if(completedLevels == maxLevels)
        {
            return true;
        }
        return false;
    }

    public void OnPress()
    {
        if(unlocked)
        {
            MasterManager.Instance.stageType = stageType.builtIn;
            MMM.Instance.OpenStageScreen(stage, false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (unlocked)
        {
            anim.SetBool("IsHovered", true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (unlocked)
        {
            anim.SetBool("IsHovered", false);
        }
    }

    /// <summary>
    /// Sums stars over all levels, adding one for each threshold the best time is at or under, so
    /// time 25 against thresholds 30, 26 and 20 gives two.
    /// </summary>
    public int GetStars()
    {
        int stars = 0;
        for (int levelIndex = 0; levelIndex < stage.levelIds.Length; levelIndex++)
        {
            LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[levelIndex], stage.levelNames[levelIndex], stage.stageId, stage.stageName, stageType.builtIn);
            float time = data.highscore;
            // Unplayed levels store 0, which would pass every threshold, so they are skipped.
            if (time > 0)
            {
                if (time <= data.star1)
                {
                    stars++;
                }
                if (time <= data.star2)
                {
                    stars++;
                }
                if (time <= data.star3)
                {
                    stars++;
                }
            }
        }
        return stars;
    }
}
