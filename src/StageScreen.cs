/*
 * Shows an imported stage's levels as play icons, unlocking each level only after the one before
 * it is beaten, and starts the stage from its first level. It extends StageCreateScreen and reuses
 * its fields. When called through this type, its own Instance, Clear and PlayButton are used
 * instead of the base ones. Inititialise must run before PlayButton, since both read stage.
 */
using TMPro;
using UnityEngine;

public class StageScreen : StageCreateScreen
{
    public PlayLevelIcon[] playIcons;
    /// <summary>
    /// Declared with new, so it is a separate static field from StageCreateScreen.Instance and the
    /// two can point to different objects.
    /// </summary>
    public static new StageScreen Instance;

    private void Awake()
    {
        Instance = this; 
    }

    /// <summary>
    /// Besides resetting the totals and levels, hides every play icon, so only the new stage's
    /// levels reappear.
    /// </summary>
    public void Clear()
    {
        classicTime = 0;
        beatenCount = 0;
        for (int i = 0; i < playIcons.Length; i++)
        {
            playIcons[i].GetComponent<PlayLevelIcon>().Reset();
            playIcons[i].gameObject.SetActive(false);
        }
        levels.Clear();
    }

    public stageType sType = stageType.imported;
    public void Inititialise(StageData s, stageType type)
    {
        shotgunTimerText.text = "SERIES --:--:---";
        classicTimerText.text = "BEST --:--:---";
        aS.PlayOneShot(scrollRoll);
        Clear();
        stage = s;

        mapIcon.sprite = MasterManager.Instance.mapSkins[s.skinId].icon;

        titleText.text = stage.stageName;
        if (stage.levelIds != null)
        {

            int amnt = stage.levelIds.Length;
            for(int i = 0; i  < amnt; i++)
            {
                playIcons[i].gameObject.SetActive(true);
                // Levels are loaded with the type argument, while the icons are given
                // MasterManager's current stage type.
                LevelData data = SaveSystem.LoadLevelJSON(stage.levelIds[i], stage.levelNames[i], stage.stageId, stage.stageName, type);
                levels.Add(data);

                // Example: beaten flags 1, 0, 0 make levels 0 and 1 playable and level 2 locked.
                bool canBePlayed = false;
                if (i == 0)
                {
                    canBePlayed = true;
                }
                else if (levels[i - 1].beaten == 1)
                {
                    canBePlayed = true;
                }

                playIcons[i].Initialise(data, MasterManager.Instance.stageType, canBePlayed);
            }

            // The totals appear only when beatenCount equals the level count, and SERIES also
            // needs a saved highscore above 0.
            if (beatenCount == stage.levelIds.Length)
            {
                classicTimerText.text = "BEST "+ GM.FormatTime(classicTime);

                if (stage.highscore > 0)
                {
                    shotgunTimerText.text = "SERIES " + GM.FormatTime(stage.highscore);
                }
                else
                {
                    shotgunTimerText.text = "SERIES --:--:---";
                }
            }
            else
            {
                classicTimerText.text = "BEST --:--:---";
            }

        }
        else
        {
            shotgunTimerText.text = "SERIES --:--.---";
            classicTimerText.text = "BEST --:--.---";
        }
    }

    public void PlayButton()
    {
        MasterManager.Instance.levelToLoad = SaveSystem.LoadLevelJSON(stage.levelIds[0], stage.levelNames[0], stage.stageId, stage.stageName, MasterManager.Instance.stageType);
        MasterManager.Instance.stageToLoad = stage;
        MasterManager.Instance.isEditing = false;
        MasterManager.Instance.isShotgun = true;
        TransManager.Instance.ExitScene("LevelScene");
    }


    /// <summary>
    /// Saves each loaded level as imported, with its list position as posInStage, and replaces the
    /// list entry with the saved result.
    /// </summary>
    public void HOTFIXFixOrder()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            LevelData oldLevelData = levels[i];
            levels[i].posInStage = i;
            levels[i] = SaveSystem.SaveLevelJSON(oldLevelData.levelId, oldLevelData.levelName, oldLevelData.stageId, stage.stageName, i, oldLevelData.beaten, oldLevelData.highscore, oldLevelData.elements, stageType.imported, oldLevelData.shotgunHighscore, oldLevelData.star1, oldLevelData.star2, oldLevelData.star3, oldLevelData.decorations, oldLevelData.worldId);
        }
    }
}
